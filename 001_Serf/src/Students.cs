/*
 * Builds the student pages for handing in assignments and checking their status, and stores what
 * students submit. The display methods read session values from userHash, look up the student's
 * latest Records row through the getPrevious...IfAny helpers, and append HTML fragments in order
 * to responseBodyArrayList, so each Begin... call must be closed by its Conclude... call before
 * the enclosing element closes. The forms post to Default.aspx with SubmitWebAssignment or
 * submitFileAssignment, which submitWebAssignment and submitFileAssignment read. Those two
 * validate the input, delete the student's earlier rows for the event except rows with Retry 1,
 * move answers longer than 252 characters into a long-strings table, and insert one new row.
 * inspectAssignments and displayGalleryForSyllabusEvent read those rows back and reverse the same
 * hex encoding, ~~Commentary~~ marker and formatting codes.
 */
using cSerf = Serf.c;
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Data.SqlClient;

namespace Serf
{
public partial class Students : Utility
{
	public Students()
	{
	}
	/// <summary>
	/// Renders the URL submission form for one event, prefilled with the student's latest answer.
	/// The event ID is the Command value after its first 14 characters. The SubmitWebfolio prefix
	/// that inspectAssignments writes into its links is exactly 14 characters long, so a command of
	/// SubmitWebfolio42 gives "42". The form emits the field names Answer, Commentary, Format and
	/// EventID, which are the request values submitWebAssignment reads.
	/// </summary>
	public void displaySubmitWebFolioForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		// These casts unbox values the session put into userHash. If a key is absent the lookup
		// yields null and the unboxing cast throws, so the caller must have filled Syllabus,
		// Course, ID and Level before this method runs.
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
		string sCommand = (string)userHash["Command"];
		// The offset is fixed. A command shorter than 14 characters makes Substring throw, and any
		// extra text after the prefix becomes part of the event ID string that the lookups below
		// parse.
		string sTargetEventID = sCommand.Substring(14);
		// Returns the Answer column of the most recent Records row for this user, course, syllabus
		// and event, trimmed. When there is no row the result is an empty string, never null, so
		// the StartsWith and IndexOf calls below need no null check.
		string answer = getPreviousAnswerIfAny( iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);
		// An answer that begins with FILEPROBEHEADER holds only a key into the long-strings table,
		// not the answer text. Substring(8) drops the first eight characters, and the rest is
		// handed to GetSegmentsFromLongStringIntoString, which joins the stored segments back into
		// the full answer.
		if (answer.StartsWith(cSerf.FILEPROBEHEADER))
		{
			answer = GetSegmentsFromLongStringIntoString(answer.Substring(8), false, userHash, responseBodyArrayList);
		}
		int x = answer.IndexOf( "~~Commentary~~");
		string sStudentComment = "";
		if (x != -1)
		{
			sStudentComment = answer.Substring( x + 14);
			answer = "" + answer.Substring( 0, x);
		}
		if (answer.Length == 0)
		{
			answer = "http://";
		}
		string Col2BG = (string)userHash["Col2BG"];
		string ColTable2BGColor = (string)userHash["FillColor2"];

		// The form posts to Default.aspx?SubmitWebAssignment. Every field appended before
		// ConcludeHtmlForm is part of that post, so the Answer, Commentary, Format and EventID
		// fields must all be added between this call and the closing call below.
		BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);

		string sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebFolioTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);

		// The literal 5 is passed as the event type. appendHtmlAssignmentText compares that value
		// with its ITEM_ constants to choose an introductory sentence and to decide whether
		// embedded-assignment strings are replaced. The event ID is taken again from the command
		// with the same 14-character offset.
		appendHtmlAssignmentText( 5, sCommand.Substring(14), iSyllabus, iCourse, iID, iLevel, userHash, responseBodyArrayList);

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebFolioPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitURLLabel, userHash, responseBodyArrayList);
		AppendHtmlField( sMsg, 1, "Answer", answer, 60, 255, true, responseBodyArrayList);
		// The commentary box and the format choice appear only when tracking is set for this
		// event. When it is not, the else branch still emits Commentary and Format fields, so
		// submitWebAssignment receives both request values on either path.
		bool bTrackingIsSetForThisEvent = IsTrackingSetForEvent( sTargetEventID, iSyllabus, userHash, responseBodyArrayList);
		if (bTrackingIsSetForThisEvent)
		{
			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitTextBoxPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			// The stored comment is kept with critical characters as HTML hex codes. It is turned
			// back into characters before it fills the textarea, so the student edits readable
			// text instead of the encoded form.
			AppendHtmlTextArea( "Commentary", 5, 70, ConvertHtmlHexCodesToChars(sStudentComment, false), true, false, userHash, responseBodyArrayList);
			
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFormatPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

			// A one-column table holds the three Format radio buttons, one per row. Each cell and
			// row is concluded before the next row begins, and the table is closed after the
			// third, which keeps the appended markup balanced.
			BeginHtmlSizedTable(true, 0, 0, 1, 0, "", ColTable2BGColor, "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
		
			// The preselected format comes from the latest Records row when there is one. Only
			// when that lookup returns an empty string does the user's TextBoxDefaultFormatting
			// setting apply. Plain text is the fallback when neither exists.
			string sPrevEditMethod = cSerf.TEXT_BOX_EDITING_PLAIN_TEXT + "";
			string sFormattingAns = getPreviousFormattingAnsIfAny(iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);
			if (sFormattingAns.Equals(""))
			{
				if (userHash.ContainsKey("TextBoxDefaultFormatting"))
				{
					sPrevEditMethod = (string)userHash["TextBoxDefaultFormatting"];
				}
			}
			else
			{
				sPrevEditMethod = sFormattingAns;
			}

			bool checked1 = false;
			// Each radio is checked by comparing sPrevEditMethod with the string form of a
			// TEXT_BOX_EDITING constant. A stored format such as "2" selects a button only when
			// the constant it is compared with converts to the same string.
			if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_PLAIN_TEXT + "")
			{
				checked1 = true;
			}
	
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatPreserveCarriageReturns, userHash, responseBodyArrayList);
			// Radio values "1", "2" and "3" are posted as Format. submitWebAssignment parses the
			// value with int.TryParse and inserts the number into the new row. The display code
			// later treats 1 as text to run through FormatAsciiForHtmlAppearance and 2 as text
			// wrapped at 68 columns inside pre tags.
			AppendHtmlRadioButton( "Format", "1", checked1, sMsg, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			bool checked2 = false;
			if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_PREFORMATTED + "")
			{
				checked2 = true;
			}

			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatPreformatted, userHash, responseBodyArrayList);
			AppendHtmlRadioButton( "Format", "2", checked2, sMsg, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			bool checked3 = false;
			if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_HTML + "")
			{
				checked3 = true;
			}

			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatHtml, userHash, responseBodyArrayList);
			AppendHtmlRadioButton( "Format", "3", checked3, sMsg, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			ConcludeHtmlTable(responseBodyArrayList, true);
		}

		else
		{
			// With tracking off, Commentary is sent empty and Format is fixed at "3", the value
			// the third radio would post. The submit handler therefore finds the same field names
			// whether or not the student could choose a format.
			AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);
			AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		}

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList);
		// This submit button variant carries a response-length check. EventID is appended after it
		// but still inside the form, so the post tells the handler which event the answer belongs
		// to.
		AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE( sMsg, false, responseBodyArrayList);
		AppendHtmlField( "", 3, "EventID", sTargetEventID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);

		// Every path through this method ends with the user-type options block, appended only
		// after the field frame and the form have been concluded.
		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);

	}//end of displaySubmitWebFolioForm(Hashtable userHash, ArrayList responseBodyArrayList)
	/// <summary>
	/// Renders the free-text answer form for one event. Unlike the URL form, the whole answer is
	/// edited in a rich text area. Commentary is always sent empty and Format is always "3", so a
	/// query answer carries no separate comment or format choice. The event-ID offset, the post
	/// target and the closing sequence are the same as in displaySubmitWebFolioForm.
	/// </summary>
	public void displaySubmitWebQueryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
		string sCommand = (string)userHash["Command"];
		// The event ID is the command after 14 characters, the length of the SubmitWebquery prefix
		// used in the links that inspectAssignments writes, so SubmitWebquery42 gives "42".
		string sTargetEventID = sCommand.Substring(14);
		string answer = getPreviousAnswerIfAny( iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);
		string sFormatting = getPreviousFormattingAnsIfAny(iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);

		string Col2BG = (string)userHash["Col2BG"];
		string ColTable2BGColor = (string)userHash["FillColor2"];

		string sMsg = "";

		BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebQueryTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);

		// The literal 9 is passed as the event type. appendHtmlAssignmentText matches it against
		// its ITEM_ constants only to choose an introductory sentence and to decide
		// embedded-string replacement.
		appendHtmlAssignmentText( 9, sCommand.Substring(14), iSyllabus, iCourse, iID, iLevel, userHash, responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebQueryPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

		// A long answer is fetched from the long-strings table and decoded from hex codes before
		// it is placed in the editor. A short answer goes to the editor as stored, and this form
		// does not split off a ~~Commentary~~ part.
		if (answer.StartsWith(cSerf.FILEPROBEHEADER))
		{
			answer = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(answer.Substring(8), false, userHash, responseBodyArrayList), false);
		}

		// The editor is named Answer, the first request value submitWebAssignment reads. It is
		// sized with the strings "610" and "7", the same values used by the other rich text areas
		// in this file.
		AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Answer", answer, userHash, responseBodyArrayList);

		AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList);
		AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE( sMsg, false, responseBodyArrayList);
		AppendHtmlField( "", 3, "EventID", sTargetEventID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);

		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);

	}//end of displaySubmitWebQueryForm(Hashtable userHash, ArrayList responseBodyArrayList)
	/// <summary>
	/// Renders the confirmation form for an embedded assignment. Answer is posted as the fixed
	/// value "Done" and the student's own words go in Commentary. submitWebAssignment therefore
	/// stores "Done~~Commentary~~..." and, for this event type, mails the commentary as the
	/// submission text.
	/// </summary>
	public void displaySubmitEmbeddedForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];
		string sCommand = (string)userHash["Command"];
		// The 14-character offset matches the SubmitEmbedded prefix that inspectAssignments writes
		// into its links, so SubmitEmbedded42 gives "42".
		string sTargetEventID = sCommand.Substring(14);
		string answer = getPreviousAnswerIfAny( iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);
		// Long answers are fetched and hex-decoded before the ~~Commentary~~ split, so the marker
		// search runs on plain characters rather than on the long-string key.
		if (answer.StartsWith(cSerf.FILEPROBEHEADER))
		{
			answer = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(answer.Substring(8), false, userHash, responseBodyArrayList), false);
		}
		int x = answer.IndexOf( "~~Commentary~~");
		string sStudentComment = "";
		if (x != -1)
		{
			sStudentComment = answer.Substring( x + 14);
			answer = "" + answer.Substring( 0, x);
		}

		string sFormatting = getPreviousFormattingAnsIfAny(iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);

		string Col2BG = (string)userHash["Col2BG"];
		string ColTable2BGColor = (string)userHash["FillColor2"];

		string sMsg = "";

		BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitEmbeddedTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedYouAskedToSubmit, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		// The heading is looked up by numeric event ID and printed under the you-asked-to-submit
		// sentence, so the student sees which assignment is being confirmed. Convert.ToInt32
		// requires the command tail to be a plain integer.
		string sHeading = GetHeadingFromEventID(System.Convert.ToInt32(sTargetEventID), userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitEmbeddedPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

		// Commentary is the only field the student edits here. It is refilled with the earlier
		// comment, so a resubmission shows what was sent last time.
		AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Commentary", sStudentComment, userHash, responseBodyArrayList);
		// Answer is always "Done". This keeps submitWebAssignment's empty-answer check from
		// rejecting a submission whose content lives entirely in the commentary.
		AppendHtmlField( null, 3, "Answer", "Done", 0, 0, true, responseBodyArrayList);
		AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList);
		AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE( sMsg, false, responseBodyArrayList);
		AppendHtmlField( "", 3, "EventID", sTargetEventID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);

		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);

	}//end of displaySubmitEmbeddedForm(Hashtable userHash, ArrayList responseBodyArrayList)
	/// <summary>
	/// Renders the upload form for a file assignment as a multipart form posting to
	/// submitFileAssignment. The event ID is the command text after its first 20 characters, the
	/// length of the SubmitFileAssignment prefix in the links built by inspectAssignments, so
	/// SubmitFileAssignment17 gives "17".
	/// </summary>
	public void displaySubmitFileSubmissionAssignmentForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];
		string sCommand = (string)userHash["Command"];
		string sTargetEventID = "" + sCommand.Substring(20);
		string sValue = "";

		string Col2BG = (string)userHash["Col2BG"];
		string ColTable2BGColor = (string)userHash["FillColor2"];

		string sSerfTextDirectory = cSerf.sSerfTextDirectory;
		string sMsg = "";

		// A multipart form is required because the Answer input is of type file.
		// submitFileAssignment reads the upload from httpRequest.Files["Answer"] and the other
		// fields from the request.
		BeginHtmlMultipartForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?submitFileAssignment", userHash, responseBodyArrayList);

		// The previous answer is split at ~~Commentary~~. The part before the marker goes into the
		// file input's value attribute, and the part after it fills the commentary editor.
		string sWhole = getPreviousAnswerIfAny( iCourse, iSyllabus, sTargetEventID, iID, userHash, responseBodyArrayList);
		int x = sWhole.IndexOf( "~~Commentary~~");
		string sStudentComment = "";
		if (x != -1)
		{
			sStudentComment = sWhole.Substring( x + 14);
			sWhole = "" + sWhole.Substring( 0, x);
		}

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFilePrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

		// The file input is written as raw HTML. For a file event the stored answer holds the
		// original file name, FILENAMEDELIMITER and the saved path as built by
		// submitFileAssignment.
		sValue = "<input name=\"Answer\" type=\"file\" value=\"" + sWhole + "\">";
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sValue, true, responseBodyArrayList);

		// With tracking on, the commentary gets the rich editor and Format is fixed at "3". With
		// it off, an empty Commentary and Format "3" are sent, so submitFileAssignment always
		// finds both request values.
		bool bTrackingIsSetForThisEvent = IsTrackingSetForEvent( sTargetEventID, iSyllabus, userHash, responseBodyArrayList);
		if (bTrackingIsSetForThisEvent)
		{
			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitTextBoxPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

			AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Commentary", ConvertHtmlHexCodesToChars(sStudentComment, false), userHash, responseBodyArrayList);
		
			AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		}
		else
		{
			AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);
			AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
		}

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileSubmitButtonPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList);
		AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE( sMsg, false, responseBodyArrayList);
		AppendHtmlField( "", 3, "EventID", sTargetEventID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);

	}	//end of displaySubmitFileSubmissionAssignmentForm
	/// <summary>
	/// Lists the submittable assignments of the connected syllabus in a dropdown. It stops early
	/// with an error when no syllabus or course is connected, and it shows only the resume message
	/// when Exam reports an unfinished module. The chosen option posts its event ID as the
	/// Assignments field, which displaySubmitSpecificAssignmentForm reads.
	/// </summary>
	public void displaySubmitAssignmentsForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iCalendar = (int)userHash["Calendar"];
	
		// A value of 0 in Syllabus or Course means nothing is connected. Each case shows its own
		// error and returns before any other work is done.
		if (iSyllabus == 0)
		{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
		}
		if (iCourse == 0)
		{
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		}
		// fillHashWithModuleStatusValues returns true when a module is waiting to be resumed. The
		// page then shows only the resume message and the options block, so an open module hides
		// the assignment list until it is finished.
		Exam exam = new Exam();
		bool resume = exam.fillHashWithModuleStatusValues(userHash);
		if (resume == true)
		{
			exam.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
			return;
		}
	
		// The loop further down reads index i of the EventID list and the Heading list together.
		// It therefore relies on fillEventArrayListsByCategory filling these parallel lists in
		// step, one entry per event at the same index.
		ArrayList arrayListEventsEventID = new ArrayList();
		ArrayList arrayListEventsType = new ArrayList();
		ArrayList arrayListEventsHeading = new ArrayList();
		ArrayList arrayListEventsPartialCredit = new ArrayList();
		ArrayList arrayListEventsTracking = new ArrayList();
		ArrayList arrayListEventsWeight = new ArrayList();
		ArrayList arrayListEventsDeadline = new ArrayList();
		ArrayList arrayListEventsWebInterface = new ArrayList();
		ArrayList arrayListEventsSort = new ArrayList();
		ArrayList arrayListEventsGallery = new ArrayList();
		ArrayList arrayListEventsText = new ArrayList();
		ArrayList arrayListEventsCorrectAns = new ArrayList();
		ArrayList arrayListEventsCorrectFdbk = new ArrayList();
		ArrayList arrayListEventsIncorrectFdbk = new ArrayList();

		// Only events whose type is one of the five ITEM_ values added here are collected:
		// webfolio, web query, file submission, embedded assignment and Ajax graded launch.
		ArrayList arrayOfValidEventTypes = new ArrayList();
	
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_WEBFOLIO_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_WEBQUERY_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_SUBMIT_FILE_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_EMBEDDED_ASSIGNMENT));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_AJAX_GRADED_LAUNCH));

		Syllabus syllabus = new Syllabus();
		bool success = syllabus.fillEventArrayListsByCategory(
					iSyllabus,
					iCalendar,
					arrayOfValidEventTypes,
					arrayListEventsEventID,
					arrayListEventsType,
					arrayListEventsHeading,
					arrayListEventsPartialCredit,
					arrayListEventsTracking,
					arrayListEventsWeight,
					arrayListEventsDeadline,
					arrayListEventsWebInterface,
					arrayListEventsSort,
					arrayListEventsGallery,
					arrayListEventsText,
					arrayListEventsCorrectAns,
					arrayListEventsCorrectFdbk,
					arrayListEventsIncorrectFdbk,
					responseBodyArrayList,
					userHash);
		if (!success)
		{
			AppendHtmlTotalFeedbackMessage("Assignment Records Problem", "Could not fill event ArrayLists.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
			return;
		}
		// When no event matches, the page shows a translated nothing-to-submit message and returns
		// instead of drawing an empty dropdown.
		if (arrayListEventsEventID.Count == 0)
		{
			string sTwo = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitNoAssignmentsExistTitle, userHash, responseBodyArrayList);
			AppendHtmlTotalFeedbackMessage( sTwo, GetTranslatedOrDefaultText(cSerf.TRANS_SubmitNoAssignmentsExistMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			return;
		}

		string sMsg = "";
		string sIndex = "";
		int iEventsEventID = -1;

		BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitAssignment", responseBodyArrayList);

		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignmentsTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignmentsMenuText, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		BeginHtmlDropdownMenu( "Assignments", 1, responseBodyArrayList);
		// Each option's value is the event ID and its label is the heading. A blank heading
		// becomes the translated assignment label, the 1-based position and the untitled suffix,
		// so an untitled third event is numbered 3.
		for (int i = 0; i < arrayListEventsEventID.Count; i++)
		{
			iEventsEventID = (int)arrayListEventsEventID[i];
			sIndex = (string)arrayListEventsHeading[i];
			if (sIndex.Trim().Length == 0)
			{
				sIndex = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignmentsAssignmentLabel, userHash, responseBodyArrayList) + (i + 1) + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignUntitledParen, userHash, responseBodyArrayList);
			}
			AppendHtmlDropdownMenu( iEventsEventID.ToString(), sIndex, false, responseBodyArrayList);
		}
		ConcludeHtmlDropdownMenu( responseBodyArrayList);
		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignmentsPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAssignmentsSubmitLabel, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton( sMsg, false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
	}
	/// <summary>
	/// Stores an uploaded file as the student's answer for one event. Checks run in order: a file
	/// was chosen, it is within iMaxUploadFileSize, uploads and file assignments are enabled, and
	/// the event is not already graded without a retry. Each failed check shows a message and
	/// returns before anything is written. The file is then saved, a new Records row is inserted,
	/// the instructor may be mailed, and the syllabus is shown at the answered event.
	/// </summary>
	public void submitFileAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		HttpContext httpContext = (HttpContext)userHash["HttpContext"];
		string sMsg = "";
		string sHdr = "";
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		// The upload and the Commentary, Format and EventID values come from the form built by
		// displaySubmitFileSubmissionAssignmentForm or by the file branch of
		// displaySubmitSpecificAssignmentForm.
		HttpPostedFile myFile = httpRequest.Files["Answer"];
		string inputStreamType = myFile.ContentType;
		string sCommentary = httpRequest["Commentary"];
		string sFormatStudentAnsMethod = httpRequest["Format"];
		string sEventID = httpRequest["EventID"];
	
		// No file, a file name of length zero, or a name that is only spaces all count as an empty
		// answer and produce the empty-field message.
		if (myFile == null || myFile.FileName.Length == 0 || myFile.FileName.Trim().CompareTo("") == 0)
		{			
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAnswerEmptyFieldTitle, userHash, responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAnswerEmptyFieldMessage, userHash, responseBodyArrayList);
			AppendHtmlTotalFeedbackMessage( sHdr, sMsg, "", "", "", userHash, responseBodyArrayList);
			return;
		}
	
		// EventID must be a plain integer string, because Convert.ToInt32 throws on anything else.
		// It drives every query and the storage path below.
		int iEventsEventID = System.Convert.ToInt32( sEventID);
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];

		// The size is the upload stream's length in bytes, compared with cSerf.iMaxUploadFileSize.
		// A larger file is rejected before anything is written to disk.
		if (myFile.InputStream.Length > cSerf.iMaxUploadFileSize)
		{
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileMaxSizeBegin, userHash, responseBodyArrayList) + cSerf.iMaxSubmitFileSize + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileMaxSizeEnd, userHash, responseBodyArrayList);
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileMaxSizeTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileTooLarge, userHash, responseBodyArrayList), sMsg, GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileReduceSize, userHash, responseBodyArrayList), "", userHash, responseBodyArrayList);
			return;
		}
	
		// Both site settings must be on. Either one being off gives the same unsupported message
		// and stops before the file is saved.
		if (! cSerf.bAllowWebsiteUploads)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileUnsupportedTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileUnsupportedMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			return;
		}
		if (! cSerf.bAllowSubmitFileAssignments)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileUnsupportedTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileUnsupportedMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			return;
		}
		// The answer string starts with the client-supplied file name and FILENAMEDELIMITER. The
		// saved path is appended once the file is confirmed on disk.
		string sFileSubmitted = myFile.FileName;
		string sAnswerString = myFile.FileName + cSerf.FILENAMEDELIMITER;
		string sGrade = "";
		int iRetry = 0;
		// Rows are ordered by the length of DateTime first and then by its text, so the loop below
		// ends holding the latest row's Grade and Retry. For stamps "999" and "1000" a plain text
		// sort would put "1000" first, but sorting by length first puts the three-character value
		// before the four-character one.
		string sql = "Select Grade, Retry from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
				sGrade = (string)sqlDataReader["Grade"];
				if (sGrade != null)
				{
					sGrade = sGrade.Trim();
				}
				else
				{
					sGrade = "";
				}
				iRetry = (short)sqlDataReader["Retry"];
			}
			sqlDataReader.Close();
		}
		// A submission is refused only when the latest row has a non-blank grade and Retry 0. A
		// blank grade, or Retry set on that row, lets the student submit again.
		if (sGrade.CompareTo("") != 0 && iRetry == 0)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_AssignAlreadyGradedTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_AssignAlreadyGradedMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			return;
		}
	
		// Tracking is copied from an existing row for this event, so the new row keeps the same
		// value. With no row, or a NULL column, it stays "0".
		string sTrack = "0";
		sql = "select Tracking from Records where UserID = " + iID + " and CourseID = " + iCourse  + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID;
		object o = SubmitSqlExecuteScalar( sql, userHash);
		if (o != System.DBNull.Value && o != null)
		{
			sTrack = "" + ((short)o);
			sMsg = sMsg.Trim();
			if (sTrack != null)
			{
				sTrack = sTrack.Trim();
			}
			else
			{
				sTrack = "";
			}
		}
		if (sTrack == null || sTrack.Length == 0)
		{
			sTrack = "0";
		}
		// Files are stored one per user per event. For course 3, syllabus 7, user 12 and event 40
		// the path is the submit directory followed by Course3Syllabus7\User12\Event40, with no
		// extension. CreateDirectory does nothing when the folders already exist.
		string sDir = cSerf.sSerfSubmitDirectory;
		sDir = sDir + "Course" + iCourse + "Syllabus" + iSyllabus + "\\";
		sDir = sDir + "User" + iID + "\\";
		Directory.CreateDirectory( sDir);
		string sNewFile = sDir +  "Event" + iEventsEventID;
		// An earlier upload for the same event is deleted first, so each resubmission replaces the
		// stored file instead of adding a second one.
		if (File.Exists(sNewFile))
		{
			File.Delete(sNewFile);
		}
		myFile.SaveAs(sNewFile);
		// Existence is checked after SaveAs so that a save which left no file stops here, and the
		// message shows the path it tried to use.
		if (! File.Exists( sNewFile))
		{
			AppendHtmlTotalFeedbackMessage("Submitted File Not Accepted", "The submitted file could not be accepted under the name:", sNewFile, "Please inform your Serf system staff about this problem.", "", userHash, responseBodyArrayList);
			return;
		}

		sAnswerString += sNewFile;

		// A non-null result from VerifyHtmlInString is taken as an error text and shown to the
		// student. Nothing is recorded in that case, although the uploaded file has already been
		// saved.
		string sCheck = VerifyHtmlInString(sCommentary, userHash, responseBodyArrayList);
		if (sCheck != null)
		{
			AppendHtmlTotalFeedbackMessage("Assignment Not Accepted", "The assignment was not accepted because the commentary contains a syntax error.", "The error message reads as follows:", sCheck, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
			return;
		}
		// The commentary is appended after the ~~Commentary~~ marker only when it is non-empty.
		// This is the marker that every reader in this file splits on.
		if (sCommentary.Length > 0)
		{
			sAnswerString = sAnswerString + "~~Commentary~~" + sCommentary;
		}
	
		// Critical characters are turned into HTML hex codes before the string is measured, stored
		// in the long-strings table or used in SQL text. The readers undo this with
		// ConvertHtmlHexCodesToChars.
		sAnswerString = ConvertCriticalCharsToHtmlHexCodes(sAnswerString);

		// Earlier rows for this event are deleted unless they have Retry 1, and the rows that
		// remain are counted. Only Retry-1 rows survive, so iAttempt is the number of kept retry
		// rows plus one: with two such rows the new answer is attempt 3.
		sql = "delete from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " and Retry <> 1";
		int iResult = SubmitSQLExecuteNonQuery( sql, userHash);
		int iTries = 0;
		sql = "select Grade from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " order by datalength(DateTime), DateTime";
		sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while ( sqlDataReader.Read())
			{
				iTries++;
			}
			sqlDataReader.Close();
		}
		int iAttempt = iTries + 1;

		// Encoded answers longer than 252 characters are moved into the long-strings table, and
		// the row stores only a key. Delete calls are made on ANSWERSTRINGS and LONGANSWERSTRINGS
		// before the write. For syllabus 7, course 3, event 40, user 12 and attempt 2 the key is
		// FILEPROBEHEADER followed by LongAnswerSyl7Course3Event40User12Attempt2.txt.
		if (sAnswerString.Length > 252)
		{
			DeleteLongStringFromLongStringsTable(  cSerf.ANSWERSTRINGS, 	iSyllabus, 	 iEventsEventID, iID,       iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			DeleteLongStringFromLongStringsTable(  cSerf.LONGANSWERSTRINGS,	iSyllabus,  iCourse, 		 iEventsEventID, iID, iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			bool resultB = PutStringIntoLongStringsTable(  sAnswerString, cSerf.LONGANSWERSTRINGS,	iSyllabus,  iCourse, 		 iEventsEventID, iID, iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			if (! resultB)
			{
				AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			}
			sAnswerString = cSerf.FILEPROBEHEADER + "LongAnswerSyl" + iSyllabus + "Course"+iCourse+"Event"+sEventID+"User"+iID+"Attempt"+iAttempt+".txt";
		}

		// A single JavaDate timestamp is used both for the inserted DateTime value and for the
		// date printed in the confirmation, so both show the same instant.
		JavaDate jd = new JavaDate();
		long theTime = jd.getTime();

		// TryParse sets its out value to 0 when it fails, so an absent or non-numeric Format is
		// stored as 0.
		int iFormatStudentAnsMethod = 0;
		int.TryParse(sFormatStudentAnsMethod, out iFormatStudentAnsMethod);
		// The values are positional, so their order must follow the Records table's column order.
		// The new row starts with an empty grade, the copied tracking value, the parsed format,
		// the fixed numbers 3 and 0, the answer or its key, and empty feedback.
		sql = "insert into Records values (" + iCourse + ", " + iID + ", " + iSyllabus + ", " + iEventsEventID + ", '" + theTime + "', '', " + sTrack + ", " + iFormatStudentAnsMethod + ", 3, 0, '" + ConvertCriticalCharsToHtmlHexCodes(sAnswerString) + "', '')";
		iResult = SubmitSQLExecuteNonQuery(sql,  userHash);
		// A non-zero result from SubmitSQLExecuteNonQuery is treated as success. Zero skips the
		// notification and the confirmation and shows the system-problem message instead.
		if (iResult != 0)
		{
			// The instructor is mailed only when that instructor's automatic-notification setting
			// for received submissions returns 1. The mail quotes the original file name, not the
			// stored path.
			if (GetAutomaticNotificationsSetting(cSerf.AUTOMATIC_NOTIFICATIONS_RECEIVE_SUBMISSIONS, GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList), iCourse, userHash) == 1)
			{
				string sSubject = "Automatic Notification from " + GetFullNameOfCourse(iCourse, userHash, responseBodyArrayList);
				string sMessage = "Your student " + GetUserNameToDisplay(iID + "", userHash, responseBodyArrayList) + " has just submitted an answer to event " + iEventsEventID + ", which is entitled " + GetHeadingFromEventID(iEventsEventID, userHash, responseBodyArrayList) + ". The submission reads as follows:<p>" + sFileSubmitted;
				Email email = new Email();
				// A mail failure is caught and written to the monitor table, so the student still
				// gets the confirmation page for an answer that was already stored.
				try
				{
					email.SendMessageToUser(sSubject, ConvertHtmlHexCodesToChars(sMessage, false), GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList), iID, userHash, responseBodyArrayList);
				}
				catch 
				{
					AppendToSerfMonitorTable("Problem sending automatic notification to user " + GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList) + " for submission on event " + iEventsEventID + " in course " + iCourse + ".");
				}
			}

			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sHdr, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		
			sMsg = "";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageFirstPart, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + "<br><br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageName, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + GetUserNameToDisplay(iID + "", userHash, responseBodyArrayList) + "<br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageAssignment, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + GetHeadingFromEventID(iEventsEventID, userHash, responseBodyArrayList) + "<br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageDate, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + SerfDateString(true, userHash, theTime, false, true, true, false, false) + "<br><br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageLastPart, userHash, responseBodyArrayList);
			sMsg += sHdr;
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	
			// The syllabus is shown again at the answered event. Its event ID list is read from
			// the HttpContext cache under the key Syllabus{n}EventEventIDArrayList. When the entry
			// is absent the syllabus is first loaded into the cache and the key is read again.
			int iIndexOfEventAnswered = 0;
			Syllabus syllabusLocal = new Syllabus();
		
			ArrayList eventEventIDArrayList = null;
			if (httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
			{
				eventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
			}
			else
			{
				syllabusLocal.loadSyllabusIntoCache(true, iSyllabus, userHash, responseBodyArrayList);
				eventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
			}
		
			int iIndex = 0;
			bool bItemFound = false;
			// The loop scans the cached list for the event. For a list [12, 40, 55] and event 40
			// it stops at index 1. For event 99 it passes index 2, stops, and
			// iIndexOfEventAnswered stays 0, so the view starts at the first event.
			while (! bItemFound)
			{
				if (iIndex >= eventEventIDArrayList.Count)
				{
					bItemFound = true;
				}
				else if (iEventsEventID == (int)eventEventIDArrayList[iIndex])
				{
					bItemFound = true;
					iIndexOfEventAnswered = iIndex;
				}
				else
				{
					iIndex++;
				}
			}
	
			// viewSyllabus is passed the found index as its second argument, so the syllabus opens
			// at the answered event.
			syllabusLocal.viewSyllabus( 5, iIndexOfEventAnswered, null, false, false,
				false, false, userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
		}

		else
		{
			// Reached when the insert reports zero rows. No notification is sent and no syllabus
			// is shown.
			AppendHtmlTotalFeedbackMessage("Assignment Not Submitted", "The assignment was not submitted because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
		}
	}//end of submitFileAssignment
	/// <summary>
	/// Shows the submission form for the event picked in displaySubmitAssignmentsForm's dropdown.
	/// The event's Type from the Events table decides the form kind (multipart for files), the
	/// heading, the fields and the submit button. The fields match those of the four single-type
	/// form methods, so submitWebAssignment and submitFileAssignment receive the same names from
	/// either path.
	/// </summary>
	public void displaySubmitSpecificAssignmentForm(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];

		string Col2BG = (string)userHash["Col2BG"];
		string ColTable2BGColor = (string)userHash["FillColor2"];

		string sMsg = "";

		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		// Assignments is the dropdown field posted by displaySubmitAssignmentsForm. TryParse turns
		// an absent or non-numeric value into event 0 for the type query.
		string sEventID = httpRequest["Assignments"];

		int iEventType = 0;
		int iEventIDForQuery = 0;
		int.TryParse(sEventID, out iEventIDForQuery);
		// Type is read from Events for this syllabus and event. When the lookup returns null,
		// iEventType stays 0 and the cannot-determine message is appended.
		string sql = "select Type from Events where SyllabusID = " + iSyllabus + " and EventID = " + iEventIDForQuery;
		object o = SubmitSqlExecuteScalar( sql, userHash);
		if (o != null)
		{
			iEventType = (short)o;
		}
		if (iEventType == 0)
		{
			AppendHtmlTotalFeedbackMessage("Cannot Submit Assignment", "The assignment type could not be determined.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
		}
		// The raw request string is passed on. Each helper parses it again with TryParse, so a
		// non-numeric value looks up event 0.
		string sPreviousResponse = getPreviousAnswerIfAny( iCourse, iSyllabus, sEventID, iID, userHash, responseBodyArrayList);
		string sFormattingOfPreviousResponse = getPreviousFormattingAnsIfAny(iCourse, iSyllabus, sEventID, iID, userHash, responseBodyArrayList);

		bool bTrackingIsSetForThisEvent = IsTrackingSetForEvent(sEventID, iSyllabus, userHash, responseBodyArrayList);
		// This flag picks the submit button: the response-length-check variant for query and
		// embedded forms and for file forms with tracking on, and the plain button for URL forms
		// and for file forms without tracking.
		bool bResponseTooLongSoTinyMCEMustBeUsed = false;
	
		// URL, query and embedded forms post to SubmitWebAssignment. File forms need a multipart
		// post to submitFileAssignment. Types outside these four open no form and print no heading
		// here.
		if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
		{
			BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebFolioTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
		{
			BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebQueryTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
		{
			BeginHtmlMultipartForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?submitFileAssignment", userHash, responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFileTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
		{
			BeginHtmlForm( "post", true, cSerf.sMyIPAddress + "/Default.aspx?SubmitWebAssignment", responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitEmbeddedTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		}
	
		// The assignment text is wrapped in a div of class syllabus, and it is appended before the
		// field frame opens.
		BeginHtmlDivAsClass("syllabus", responseBodyArrayList);
		appendHtmlAssignmentText( iEventType, sEventID, iSyllabus, iCourse, iID, iLevel, userHash, responseBodyArrayList);
		ConcludeHtmlDiv("syllabus", responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);
	
		if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
		{
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebFolioPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			string sCommentary = "";
			if (sPreviousResponse == "")
			{
				sPreviousResponse = "http://";
			}
			else
			{
				if (sPreviousResponse.StartsWith(cSerf.FILEPROBEHEADER))
				{
					sPreviousResponse = GetSegmentsFromLongStringIntoString(sPreviousResponse.Substring(8), false, userHash, responseBodyArrayList);
				}
				int x = sPreviousResponse.IndexOf( "~~Commentary~~");
				if (x != -1)
				{
					sCommentary = sPreviousResponse.Substring( x + 14);
					sPreviousResponse = "" + sPreviousResponse.Substring( 0, x);
				}

				sPreviousResponse = ConvertHtmlHexCodesToChars(sPreviousResponse, false);
				if (sCommentary.Length > 0)
				{
					sCommentary = ConvertHtmlHexCodesToChars(sCommentary, false);
					// A stored format of "1" runs the commentary through
					// FormatAsciiForHtmlAppearance. A format of "2" wraps lines at 68 characters
					// and encloses them in pre tags. Any other value leaves the text unchanged.
					if (sFormattingOfPreviousResponse.Equals("1"))
					{
						sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
					}
					else if (sFormattingOfPreviousResponse.Equals("2"))
					{
						sCommentary = ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList);
						sCommentary = "<pre>" + sCommentary + "</pre>";
					}
				}
			}

			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitURLLabel, userHash, responseBodyArrayList);
			AppendHtmlField( sMsg, 1, "Answer", sPreviousResponse, 60, 255, true, responseBodyArrayList);
			if (bTrackingIsSetForThisEvent)
			{
				sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitTextBoxPrompt, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
				AppendHtmlTextArea( "Commentary", 5, 70, ConvertHtmlHexCodesToChars(sCommentary, false), true, false, userHash, responseBodyArrayList);
				
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFormatPrompt, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", ColTable2BGColor, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
		
				// Same preselection order as displaySubmitWebFolioForm: the stored FormatAns
				// first, then the user's TextBoxDefaultFormatting, then plain text.
				string sPrevEditMethod = cSerf.TEXT_BOX_EDITING_PLAIN_TEXT + "";
				if (sFormattingOfPreviousResponse.Equals(""))
				{
					if (userHash.ContainsKey("TextBoxDefaultFormatting"))
					{
						sPrevEditMethod = (string)userHash["TextBoxDefaultFormatting"];
					}
				}
				else
				{
					sPrevEditMethod = sFormattingOfPreviousResponse;
				}

				bool checked1 = false;
				if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_PLAIN_TEXT + "")
				{
					checked1 = true;
				}
	
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatPreserveCarriageReturns, userHash, responseBodyArrayList);
				AppendHtmlRadioButton( "Format", "1", checked1, sMsg, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

				bool checked2 = false;
				if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_PREFORMATTED + "")
				{
					checked2 = true;
				}

				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatPreformatted, userHash, responseBodyArrayList);
				AppendHtmlRadioButton( "Format", "2", checked2, sMsg, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

				bool checked3 = false;
				if (sPrevEditMethod == cSerf.TEXT_BOX_EDITING_HTML + "")
				{
					checked3 = true;
				}

				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_FormatHtml, userHash, responseBodyArrayList);
				AppendHtmlRadioButton( "Format", "3", checked3, sMsg, responseBodyArrayList);

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);

				ConcludeHtmlTable(responseBodyArrayList, true);
			}

			else
			{
				AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);
				AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
			}
		}
		else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
		{
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitWebQueryPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

			// A long query answer is fetched and decoded before it fills the editor. This branch
			// does not split off a ~~Commentary~~ part, matching displaySubmitWebQueryForm.
			if (sPreviousResponse.StartsWith(cSerf.FILEPROBEHEADER))
			{
				sPreviousResponse = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sPreviousResponse.Substring(8), false, userHash, responseBodyArrayList), false);
			}
	
			AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Answer", sPreviousResponse, userHash, responseBodyArrayList);

			// Query answers always send an empty Commentary and Format "3", so the format choice
			// and the comment are not offered for this type.
			AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);
			AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

			bResponseTooLongSoTinyMCEMustBeUsed = true;
		}
		else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
		{
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitFilePrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			// The file answer is split at ~~Commentary~~. Unlike the URL branch, no long-string
			// key is expanded before the split.
			int iCommentaryStart = sPreviousResponse.IndexOf( "~~Commentary~~");
			string sCommentary = "";
			if (iCommentaryStart != -1)
			{
				sCommentary = sPreviousResponse.Substring( iCommentaryStart + 14);
				sPreviousResponse = "" + sPreviousResponse.Substring( 0, iCommentaryStart);
			}

			// The file input carries the previous answer text in its value attribute, written as
			// raw HTML in the same way as displaySubmitFileSubmissionAssignmentForm.
			string sValue = "<input name=\"Answer\" type=\"file\" value=\"" + sPreviousResponse + "\">";
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sValue, true, responseBodyArrayList);
			if (bTrackingIsSetForThisEvent)
			{
				sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitTextBoxPrompt, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
				AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Commentary", ConvertHtmlHexCodesToChars(sCommentary, false), userHash, responseBodyArrayList);
				AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

				bResponseTooLongSoTinyMCEMustBeUsed = true;
			}
			else
			{
				AppendHtmlField( "", 3, "Commentary", "", 0, 0, false, responseBodyArrayList);
				AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);
			}
		}
		else if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
		{
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedYouAskedToSubmit, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			// The event heading is printed under the you-asked-to-submit sentence. Convert.ToInt32
			// requires Assignments to be a plain integer string.
			string sHeading = GetHeadingFromEventID(System.Convert.ToInt32(sEventID), userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);

			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_SubmitEmbeddedPrompt, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);

			// Embedded answers are stored as "Done" plus an optional comment. For
			// "Done~~Commentary~~ok" the marker is at index 4, so the commentary is Substring(18),
			// which is "ok".
			int iCommentaryStart = sPreviousResponse.IndexOf( "~~Commentary~~");
			string sCommentary = "";
			if (iCommentaryStart != -1)
			{
				sCommentary = sPreviousResponse.Substring( iCommentaryStart + 14);
				sPreviousResponse = "" + sPreviousResponse.Substring( 0, iCommentaryStart);
			}
			AppendHtmlTextAreaUsingSimpleTextEditor( "610", "7", "Commentary", sCommentary, userHash, responseBodyArrayList);
			// Answer is fixed at "Done" so submitWebAssignment's empty-answer check passes when
			// only the commentary was written.
			AppendHtmlField( null, 3, "Answer", "Done", 0, 0, true, responseBodyArrayList);
			AppendHtmlField( "", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

			bResponseTooLongSoTinyMCEMustBeUsed = true;
		}

		sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonPrompt, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitButtonLabel, userHash, responseBodyArrayList);
		if (bResponseTooLongSoTinyMCEMustBeUsed)
		{
			AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE( sMsg, false, responseBodyArrayList);
		}
		else
		{
			AppendHtmlSubmitButton( sMsg, false, responseBodyArrayList);
		}
		// EventID is echoed from the dropdown value, so the submit handler records the answer
		// against the event the student picked.
		AppendHtmlField( "", 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);

		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);

	}//end of displaySubmitSpecificAssignmentForm
	/// <summary>
	/// Prints the introductory sentence for the event type and the event's Text inside a one-cell
	/// table. The Text is read from Events by EventID alone. A value starting with FILEPROBEHEADER
	/// is rendered from the long-strings table; anything else is shown after special-code
	/// replacement and hex decoding. For embedded assignments the placeholder strings are replaced
	/// with values for this actor, course, syllabus, roster and instructor.
	/// </summary>
	public void appendHtmlAssignmentText(int iEventType, string sEventID, int intSyllabusID, int intCourseID, int intActorID, int intActorLevel, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sMsg = "";
		string sEvntText = "";
		string sChk = "";
		Roster roster = new Roster();
		// sEventID must be a plain integer string here, because Convert.ToInt32 throws on anything
		// else.
		int iEventsEventID = System.Convert.ToInt32(sEventID);
		int iID = (int)userHash["ID"];
		int iLevel = (int)userHash["Level"];
	
		// Only the URL, query and file types get an introductory sentence. Other types go straight
		// to the event text.
		if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
		{
			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignWebfolioReads, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
		{
			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignWebQueryReads, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
		{
			sMsg = "<p>" + GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmitFileReads, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		}
		// The Text query does not filter by syllabus. The event ID alone picks the row.
		string sql = "Select Text from Events where EventID = " + iEventsEventID;
		object o = SubmitSqlExecuteScalar( sql, userHash);
		if (o != null)
		{
			sEvntText = (string)o;
			sEvntText = sEvntText.Trim();
			if (sEvntText != null)
			{
				sEvntText = sEvntText.Trim();
			}
			else
			{
				sEvntText = "";
			}
		}

		// ColCellPadding is an optional string setting. Null or empty gives padding 0; otherwise
		// the value must parse as an integer.
		string ColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
		{
			iColCellPadding = System.Convert.ToInt32( ColCellPadding);
		}
		string Col1BG = (string)userHash["Col1BG"];
		BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", Col1BG, "", responseBodyArrayList);
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

		// A FILEPROBEHEADER key is expanded from the long-strings table. Embedded assignments use
		// the variant that also replaces embedded-assignment strings, with the same actor, course,
		// syllabus, roster, event and instructor values as the short-text path.
		if (sEvntText.StartsWith(cSerf.FILEPROBEHEADER))
		{
			if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
			{
				AppendHtmlLongStringWithReplacementOfEmbeddedAssignmentStrings(sEvntText.Substring(8), true, cSerf.SCREENTEXTCOLOR, intActorID + "", intActorLevel + "", intCourseID + "", intSyllabusID + "", roster.getRosterIDforCourse(intCourseID, userHash, responseBodyArrayList), iEventsEventID + "", GetInstructorIDofCourse(intCourseID, userHash, responseBodyArrayList), iID, iLevel, userHash, responseBodyArrayList);
			}
			else
			{
				AppendHtmlLongString(sEvntText.Substring(8), true, cSerf.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
			}
		}
		else if (sEvntText.CompareTo("") != 0)
		{
			if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
			{
				sChk = sEvntText;
				sChk = ReplaceEmbeddedAssignmentStringsInString(sChk, intActorID + "", intActorLevel + "", intCourseID + "", intSyllabusID + "", roster.getRosterIDforCourse(intCourseID, userHash, responseBodyArrayList), iEventsEventID + "", GetInstructorIDofCourse(intCourseID, userHash, responseBodyArrayList), iID, iLevel, userHash, responseBodyArrayList);
				sEvntText = sChk;
			}
			// Special-code replacement runs on the text while it is still hex-encoded, and the
			// result is decoded afterwards. Empty text appends nothing, so the table cell stays
			// empty.
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(ReplaceSerfSpecialCodesInText(sEvntText, userHash, responseBodyArrayList), false), false, responseBodyArrayList);
		}

		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
	}//end of appendHtmlAssignmentText
	/// <summary>
	/// Records a posted URL, text or embedded-assignment answer. After the empty-answer,
	/// file-location, already-graded and size checks, both answer and commentary are
	/// syntax-checked; values sent as FILEPROBEHEADER keys are read from the text directory and
	/// their temporary files deleted. Answer and commentary are joined with ~~Commentary~~, earlier
	/// non-retry rows removed, long results moved to the long-strings table, and one row inserted,
	/// followed by the optional instructor mail, the confirmation and the syllabus view.
	/// </summary>
	public void submitWebAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		HttpContext httpContext = (HttpContext)userHash["HttpContext"];
		string sMsg = "";
		string sHdr = "";
		HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
		// These four request values are the field names emitted by the web form builders above.
		// Answer and Commentary may each hold the text itself or a FILEPROBEHEADER key naming a
		// file in the text directory.
		string sAnswer = httpRequest["Answer"];
		string sCommentary = httpRequest["Commentary"];
		string sFormatStudentAnsMethod = httpRequest["Format"];
		string sEventID = httpRequest["EventID"];
		// An empty Answer stops the submission with the empty-field message. The embedded form
		// avoids this by always sending "Done".
		if (sAnswer.CompareTo("") == 0)
		{
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAnswerEmptyFieldTitle, userHash, responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SubmitAnswerEmptyFieldMessage, userHash, responseBodyArrayList);
			AppendHtmlTotalFeedbackMessage( sHdr, sMsg , "", "", "", userHash, responseBodyArrayList);
			return;
		}
		// Either value may be a FILEPROBEHEADER key. IsProbeFileInTextDirectory turns down keys
		// whose path resolves outside the text directory, before any file is read or deleted
		// further down.
		if (! IsProbeFileInTextDirectory(sAnswer) || ! IsProbeFileInTextDirectory(sCommentary))
		{
			AppendHtmlTotalFeedbackMessage("Assignment Not Accepted", "The submitted text could not be found.", "Please press your browser's Back button and submit again.", "", "", userHash, responseBodyArrayList);
			return;
		}
		int iEventsEventID = System.Convert.ToInt32( sEventID);
		int iSyllabus = (int)userHash["Syllabus"];
		int iCourse = (int)userHash["Course"];
		int iID = (int)userHash["ID"];

		string sGrade = "";
		int iRetry = 0;
		// Same latest-row lookup as submitFileAssignment. Ordering DateTime by length and then by
		// text leaves the newest row's Grade and Retry in the variables.
		string sql = "Select Grade, Retry from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while ( sqlDataReader.Read())
			{
				sGrade = (string)sqlDataReader["Grade"];
				if (sGrade != null)
				{
					sGrade = sGrade.Trim();
				}
				else
				{
					sGrade = "";
				}
				iRetry = (short)sqlDataReader["Retry"];
			}
			sqlDataReader.Close();
		}
		// A non-blank grade with Retry 0 blocks the resubmission. Any other combination lets the
		// student submit again.
		if (sGrade.CompareTo("") != 0 && iRetry == 0)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_AssignAlreadyGradedTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_AssignAlreadyGradedMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
			return;
		}
	
		// Compares sAnswer.Length, a count of characters, with
		// iMaxResponseBytesPerStudentPerTextarea. A longer answer stops here with a message naming
		// the limit.
		if (sAnswer.Length > cSerf.iMaxResponseBytesPerStudentPerTextarea)
		{
			AppendHtmlTotalFeedbackMessage( "Assignment Response Limit Exceeded", "You have exceeded the maximum number of bytes allowed for answers to assignments", "on this server. If your answer contains images, reducing their size or number", "may help you stay within the limit, which is " + cSerf.iMaxResponseBytesPerStudentPerTextarea + " bytes.", "To respond again, press your browser's Back button.", userHash, responseBodyArrayList);
			return;
		}
	

		// Tracking is copied from an existing row for this event, with "0" used when there is
		// none, so the new row keeps the earlier tracking state.
		string sTrack = "0";
		sql = "select Tracking from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID;
		object o = SubmitSqlExecuteScalar( sql, userHash);
		if (o != System.DBNull.Value && o != null)
		{
			sTrack = "" + ((short)o);
		}
		if (sTrack == null || sTrack.Length == 0)
		{
			sTrack = "0";
		}
		string sFileToTest = "";

		// For a key-form answer the file contents are verified, not the key. A non-null result
		// from VerifyHtmlInString is shown as the syntax error.
		if (sAnswer.StartsWith(cSerf.FILEPROBEHEADER))
		{
			string sFileName = GetSerfTextFileIntoString(sAnswer.Substring(8));
			sFileToTest = VerifyHtmlInString(sFileName, userHash, responseBodyArrayList);
		}
		else
		{
			sFileToTest = VerifyHtmlInString(sAnswer, userHash, responseBodyArrayList);
		}
		if (sFileToTest != null)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_AssignSyntaxTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_AssignSyntaxMessageBegin, userHash, responseBodyArrayList), sFileToTest, GetTranslatedOrDefaultText(cSerf.TRANS_AssignSyntaxMessageEnd, userHash, responseBodyArrayList), "", userHash, responseBodyArrayList);
			return;
		}
		// The commentary goes through the same two-way check, with its own translated title and
		// message texts.
		if (sCommentary.StartsWith(cSerf.FILEPROBEHEADER))
		{
			string sFileName = GetSerfTextFileIntoString(sCommentary.Substring(8));
			sFileToTest = VerifyHtmlInString(sFileName, userHash, responseBodyArrayList);
		}
		else
		{
			sFileToTest = VerifyHtmlInString(sCommentary, userHash, responseBodyArrayList);
		}
		if (sFileToTest != null)
		{
			AppendHtmlTotalFeedbackMessage( GetTranslatedOrDefaultText(cSerf.TRANS_AssignCommentSyntaxTitle, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(cSerf.TRANS_AssignCommentSyntaxMessageBegin, userHash, responseBodyArrayList), sFileToTest, GetTranslatedOrDefaultText(cSerf.TRANS_AssignCommentSyntaxMessageEnd, userHash, responseBodyArrayList), "", userHash, responseBodyArrayList);
			return;
		}

		// The temporary files are read into the strings and deleted only after both checks pass. A
		// rejected submission therefore leaves them in place.
		string sTmpDirectory = cSerf.sSerfTextDirectory;

		if (sAnswer.StartsWith(cSerf.FILEPROBEHEADER))
		{
			string sFileToDelete = sAnswer.Substring(8);
			sAnswer = GetSerfTextFileIntoString(sFileToDelete);
			sFileToDelete = sTmpDirectory + sFileToDelete;
			File.Delete( sFileToDelete);
		}

		// The event Type is read as a short and kept as a string, so each comparison below is
		// against the string form of a number.
		string sEventType = "";
		sql = "Select Type from Events where EventID = " + iEventsEventID;
		o = SubmitSqlExecuteScalar( sql, userHash);
		if (o != null)
		{
			sEventType = "" + ((short)o);
		}
		// Query answers submitted with format "1" are limited to 20000 characters. Other formats
		// and other event types skip this limit.
		if (sEventType.Equals("" + (int)cSerf.ITEM_WEBQUERY_READS) && sFormatStudentAnsMethod.Equals("" + "1") && sAnswer.Length > 20000)
		{
			AppendHtmlTotalFeedbackMessage("Web Query Answer Too long", "The answer you submitted is longer than 20,000 characters.", "You need to shorten your answer or talk with your instructor", "about changing this assignment to a Submit File kind of question.", "Click your browser's Back button to return to the submit screen.", userHash, responseBodyArrayList);
			return;
		}

		// sURLString keeps the answer before the comment is joined and is used in the notification
		// text. sUrlToCheck is the hex-encoded answer used by the existence check.
		string sURLString = sAnswer;

		string sUrlToCheck = ConvertCriticalCharsToHtmlHexCodes(sAnswer);

		// The commentary key is expanded and its temporary file deleted in the same way as the
		// answer above.
		if (sCommentary.StartsWith(cSerf.FILEPROBEHEADER))
		{
			string sFileToDelete = sCommentary.Substring(8);
			sCommentary = GetSerfTextFileIntoString(sFileToDelete);
			sFileToDelete = sTmpDirectory + sFileToDelete;
			File.Delete( sFileToDelete);
		}
		// A commentary of only whitespace is dropped. Any other commentary follows the
		// ~~Commentary~~ marker.
		if (sCommentary.Trim().Length > 0)
		{
			sAnswer = sAnswer + "~~Commentary~~" + sCommentary;
		}
	
		// Same replacement rule as submitFileAssignment: rows with Retry 1 are kept and counted,
		// so the new attempt number is the number of kept rows plus one.
		sql = "delete from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " and Retry <> 1";
		int iResult = SubmitSQLExecuteNonQuery(sql,  userHash);
		int iTries = 0;
		sql = "select Grade from Records where UserID = " + iID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabus + " and EventID = " + iEventsEventID + " order by datalength(DateTime), DateTime";
		sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while ( sqlDataReader.Read())
			{
				iTries++;
			}
			sqlDataReader.Close();
		}
		int iAttempt = iTries + 1;
		// Critical characters become HTML hex codes before the length is measured, so the 252
		// threshold below applies to the encoded length.
		sAnswer = ConvertCriticalCharsToHtmlHexCodes(sAnswer);

		// Both long-string stores are cleared for this attempt before a possible write, so
		// segments left by an earlier answer with the same attempt number do not remain.
		DeleteLongStringFromLongStringsTable(  cSerf.ANSWERSTRINGS, 	iSyllabus,  iCourse, 	 iEventsEventID, iID,       iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
		DeleteLongStringFromLongStringsTable(  cSerf.LONGANSWERSTRINGS,	iSyllabus,  iCourse, 		 iEventsEventID, iID, iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);

		// Encoded answers longer than 252 characters are stored in the long-strings table, and the
		// row keeps only a key of the form FILEPROBEHEADER followed by
		// LongAnswerSyl{s}Course{c}Event{e}User{u}Attempt{n}.txt.
		if (sAnswer.Length > 252)
		{
			bool resultB = PutStringIntoLongStringsTable(  sAnswer, cSerf.LONGANSWERSTRINGS,	iSyllabus,  iCourse, 		 iEventsEventID, iID, iAttempt, -1/*Module*/, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
			if (! resultB)
			{
				AppendHtmlTotalFeedbackMessage("Record an Answer", "A problem occurred recording the answer.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
				return;
			}
			sAnswer = cSerf.FILEPROBEHEADER + "LongAnswerSyl" + iSyllabus + "Course"+iCourse+"Event"+sEventID+"User"+iID+"Attempt"+iAttempt+".txt";
		}

		bool bSourceExists = false;
		// For event type "5" the answer is treated as a URL. doesUrlExist is tried as given and,
		// when that fails and the URL lacks a trailing slash, once more with one added. A negative
		// result does not block the submission; it adds a warning after the confirmation.
		if (sEventType.CompareTo("5") == 0)
		{
			bSourceExists = doesUrlExist( sUrlToCheck, userHash, responseBodyArrayList);
			if (! bSourceExists && ! sUrlToCheck.EndsWith( "/"))
			{
				sUrlToCheck += "/";
				bSourceExists = doesUrlExist( sUrlToCheck, userHash, responseBodyArrayList);
			}
		}

		// For embedded assignments the answer is always "Done", so the commentary is mailed as the
		// submission text instead.
		if (sEventType.CompareTo("" + cSerf.ITEM_EMBEDDED_ASSIGNMENT) == 0)
		{
			sURLString = sCommentary;
		}
		JavaDate jd = new JavaDate();
		long theTime = jd.getTime();
		int iFormatStudentAnsMethod = 0;
		int.TryParse(sFormatStudentAnsMethod, out iFormatStudentAnsMethod);
		// Same positional insert as in submitFileAssignment: empty grade, copied tracking, parsed
		// format, the fixed numbers 3 and 0, the answer or its key, and empty feedback.
		sql = "insert into Records values (" + iCourse + ", " + iID + ", " + iSyllabus + ", " + iEventsEventID + ", '" + theTime + "', '', " + sTrack + ", " + iFormatStudentAnsMethod + ", 3, 0, '" + ConvertCriticalCharsToHtmlHexCodes(sAnswer) + "', '')";
		iResult = SubmitSQLExecuteNonQuery(sql,  userHash);
		// A non-zero result counts as success. Zero skips the mail, the confirmation and the
		// syllabus view and shows the system-problem message.
		if (iResult != 0)
		{
			if (GetAutomaticNotificationsSetting(cSerf.AUTOMATIC_NOTIFICATIONS_RECEIVE_SUBMISSIONS, GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList), iCourse, userHash) == 1)
			{
				string sSubject = "Automatic Notification from " + GetFullNameOfCourse(iCourse, userHash, responseBodyArrayList);
				string sMessage = "Your student " + GetUserNameToDisplay(iID + "", userHash, responseBodyArrayList) + " has just submitted an answer to event " + iEventsEventID + ", which is entitled " + GetHeadingFromEventID(iEventsEventID, userHash, responseBodyArrayList) + ". The submission reads as follows:<p>" + sURLString;
				Email email = new Email();
				try
				{
					email.SendMessageToUser(sSubject, ConvertHtmlHexCodesToChars(sMessage, false), GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList), iID, userHash, responseBodyArrayList);
				} 
				catch 
				{
					AppendToSerfMonitorTable("Problem sending automatic notification to user " + GetInstructorIDofCourse(iCourse, userHash, responseBodyArrayList) + " for submission on event " + iEventsEventID + " in course " + iCourse + ".");
				}
			}

			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedTitle, userHash, responseBodyArrayList);
			AppendHtmlHeading( sHdr, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		
			sMsg = "";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageFirstPart, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + "<br><br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageName, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + GetUserNameToDisplay(iID + "", userHash, responseBodyArrayList) + "<br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageAssignment, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + GetHeadingFromEventID(iEventsEventID, userHash, responseBodyArrayList) + "<br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageDate, userHash, responseBodyArrayList);
			sMsg = sMsg + sHdr + SerfDateString(true, userHash, theTime, false, true, true, false, false) + "<br><br>";
			sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignSubmittedMessageLastPart, userHash, responseBodyArrayList);
			sMsg += sHdr;

			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		
			// The not-found warning appears below the confirmation only for type "5" events whose
			// URL failed both existence tries.
			if (sEventType.CompareTo("5") == 0 && ! bSourceExists)
			{
				AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
				sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignNotFoundWarnTitle, userHash, responseBodyArrayList);
				AppendHtmlHeading( sHdr, true, true, 1, userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				sHdr = GetTranslatedOrDefaultText(cSerf.TRANS_AssignNotFoundWarnMessage, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sHdr, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			}
	
			// The syllabus view is positioned at the answered event in the same way as
			// submitFileAssignment: the cached event ID list is read or loaded, and the event is
			// searched for linearly.
			int iIndexOfEventAnswered = 0;
			Syllabus syllabusLocal = new Syllabus();
		
			ArrayList eventEventIDArrayList = null;
			if (httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"] != null)
			{
				eventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
			}
			else
			{
				syllabusLocal.loadSyllabusIntoCache(true, iSyllabus, userHash, responseBodyArrayList);
				eventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
			}
		
			int iIndex = 0;
			bool bItemFound = false;
			// For a list [12, 40, 55] and event 55 the loop stops at index 2. An event absent from
			// the list leaves iIndexOfEventAnswered at 0.
			while (! bItemFound)
			{
				if (iIndex >= eventEventIDArrayList.Count)
				{
					bItemFound = true;
				}
				else if (iEventsEventID == (int)eventEventIDArrayList[iIndex])
				{
					bItemFound = true;
					iIndexOfEventAnswered = iIndex;
				}
				else
				{
					iIndex++;
				}
			}
	
			syllabusLocal.viewSyllabus( 5, iIndexOfEventAnswered, null, false, false,
				false, false, userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
		}

		else
		{
			AppendHtmlTotalFeedbackMessage("Assignment Not Submitted", "The assignment was not submitted because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
		}

	}//end of submitWebAssignment
	/// <summary>
	/// Returns true for null and for any value without FILEPROBEHEADER, because those are not file
	/// references. For a key, the text after the first eight characters is joined to
	/// sSerfTextDirectory, made absolute, and accepted only when it lies strictly inside the
	/// absolute directory. A key naming ..\other.txt resolves above the base and fails the prefix
	/// test; a key that resolves to the directory itself fails the length test.
	/// </summary>
	private static bool IsProbeFileInTextDirectory(string sValue)
	{
		if (sValue == null || ! sValue.StartsWith(cSerf.FILEPROBEHEADER))
		{
			return true;
		}
		string sDirectory = cSerf.sSerfTextDirectory;
		try
		{
			// An empty or null directory setting is read as ".", so the base becomes the process's
			// current directory in absolute form.
			string sBase = Path.GetFullPath(string.IsNullOrEmpty(sDirectory) ? "." : sDirectory);
			// The base gets a trailing separator so that a sibling folder whose name merely begins
			// the same way, such as text2 next to text, does not pass the prefix test.
			if (! sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				sBase += Path.DirectorySeparatorChar;
			}
			// The candidate is built by plain concatenation, just as submitWebAssignment builds
			// the path it reads and deletes, so the check and the later file access see the same
			// path.
			string sFull = Path.GetFullPath(sDirectory + sValue.Substring(8));
			// The comparison ignores case, so a path that differs from the base only in letter
			// case still passes.
			return sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase) && sFull.Length > sBase.Length;
		}
		catch (Exception)
		{
			// Any exception from the path calls, such as one raised for illegal characters, counts
			// as outside the directory.
			return false;
		}
	}
	/// <summary>
	/// Lists each gradable syllabus event with the student's submissions and status. Events of the
	/// seventeen types added below are gathered into parallel event lists, and the student's
	/// records into parallel record lists. For each event the method appends a title table, a
	/// description, and then either a not-yet-submitted row with status cells, or one block per
	/// matching record with submission, status cells and instructor feedback, all inside the
	/// inspect_assignments div.
	/// </summary>
	public void inspectAssignments( Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int intSyllabusID = (int)userHash["Syllabus"];
		int intCourseID = (int)userHash["Course"];
		int intCalendarID = (int)userHash["Calendar"];
		int intActorID = (int)userHash["ID"];
		int intActorLevel = (int)userHash["Level"];

		// Here the unfinished-module check runs before the connection checks. An open module shows
		// the resume message even when no syllabus is connected.
		Exam exam = new Exam();
		bool resume = exam.fillHashWithModuleStatusValues(userHash);
		if (resume == true)
		{
			exam.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
			return;
		}

		if (intSyllabusID == 0)
		{
			DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
			return;
		}
		if (intCourseID == 0)
		{
			DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
			return;
		}
	
		int iEventsEventID = -1;
		int iRecordsEventID = -1;
		string sEventText = null;
		string sEventHeading = null;
		ArrayList arrayListEventsEventID = new ArrayList();
		ArrayList arrayListEventsType = new ArrayList();
		ArrayList arrayListEventsHeading = new ArrayList();
		ArrayList arrayListEventsPartialCredit = new ArrayList();
		ArrayList arrayListEventsTracking = new ArrayList();
		ArrayList arrayListEventsWeight = new ArrayList();
		ArrayList arrayListEventsDeadline = new ArrayList();
		ArrayList arrayListEventsWebIfc = new ArrayList();
		ArrayList arrayListEventsSort = new ArrayList();
		ArrayList arrayListEventsGallery = new ArrayList();
		ArrayList arrayListEventsText = new ArrayList();
		ArrayList arrayListEventsCorrectAns = new ArrayList();
		ArrayList arrayListEventsCorrectFdbk = new ArrayList();
		ArrayList arrayListEventsIncorrectFdbk = new ArrayList();
		ArrayList arrayListRecordsEventID = new ArrayList();
		ArrayList arrayListRecordsDateTime = new ArrayList();
		ArrayList arrayListRecordsGrade = new ArrayList();
		ArrayList arrayListRecordsTracking = new ArrayList();
		ArrayList arrayListRecordsFormatAns = new ArrayList();
		ArrayList arrayListRecordsFormatFdbk = new ArrayList();
		ArrayList arrayListRecordsRetry = new ArrayList();
		ArrayList arrayListRecordsAnswer = new ArrayList();
		ArrayList arrayListRecordsFeedback = new ArrayList();

		ArrayList arrayOfValidEventTypes = new ArrayList();
	
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_WEBFOLIO_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_WEBQUERY_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_EMBEDDED_ASSIGNMENT));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_AJAX_GRADED_LAUNCH));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32(cSerf.ITEM_SUBMIT_FILE_READS));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MODULE_OBSERVE_ONLY));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_TRUE_FALSE));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MULTIPLE_CHOICE));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_FILL_IN));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_SHORT_ANSWER));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_SLIDER_SCALE));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MODULE_PARENT));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MODULE_STRAND));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_IMAGEMAP));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MODULE_SURVEY));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_MODULE_DIAGNOSTIC));
		arrayOfValidEventTypes.Add( System.Convert.ToInt32( cSerf.ITEM_EXTERNAL_ITEM));
		// The event lists share one index per event. The loop below reads EventID, Type, Text,
		// Heading and Sort at the same position, and passes that position on as iEventNumber.
		Syllabus syllabus = new Syllabus();
		bool success = syllabus.fillEventArrayListsByCategory(
					intSyllabusID,
					intCalendarID,
					arrayOfValidEventTypes,
					arrayListEventsEventID,
					arrayListEventsType,
					arrayListEventsHeading,
					arrayListEventsPartialCredit,
					arrayListEventsTracking,
					arrayListEventsWeight,
					arrayListEventsDeadline,
					arrayListEventsWebIfc,
					arrayListEventsSort,
					arrayListEventsGallery,
					arrayListEventsText,
					arrayListEventsCorrectAns,
					arrayListEventsCorrectFdbk,
					arrayListEventsIncorrectFdbk,
					responseBodyArrayList,
					userHash);
		if (! success)
		{
			AppendHtmlTotalFeedbackMessage("Inspect Assignments Problem", "Could not fill event ArrayLists.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
			return;
		}
	
		// Record lists come from fillRecordsArrayListsForStudentWithMostRecentRecord. They are
		// matched to events by EventID further down, not by position.
		Records records = new Records();
		success = records.fillRecordsArrayListsForStudentWithMostRecentRecord(
					intActorID,
					intCourseID,
					intSyllabusID,
					arrayListRecordsEventID,
					arrayListRecordsDateTime,
					arrayListRecordsGrade, 
					arrayListRecordsTracking, 
					arrayListRecordsFormatAns,
					arrayListRecordsFormatFdbk,
					arrayListRecordsRetry,
					arrayListRecordsAnswer,
					arrayListRecordsFeedback, 
					responseBodyArrayList,
					userHash);
		if (! success)
		{
			AppendHtmlTotalFeedbackMessage("Inspect Assignments Problem", "Could not fill event ArrayLists.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
			return;
		}

		// Border, spacing and padding are optional string settings. Each one that is null or empty
		// becomes 0, and any other value must parse as an integer.
		string ColTableBorder = (string)userHash["ColBorder"];
	
		int iColBorder = 0;
		if (ColTableBorder != null && ColTableBorder.CompareTo("") != 0)
		{
			iColBorder = System.Convert.ToInt32( ColTableBorder);
		}
		string ColCellSpacing = (string)userHash["ColCellSpacing"];
		int iColCellSpacing = 0;
		if (ColCellSpacing != null && ColCellSpacing.CompareTo("") != 0)
		{
			iColCellSpacing = System.Convert.ToInt32( ColCellSpacing);
		}
		string ColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
		{
			iColCellPadding = System.Convert.ToInt32( ColCellPadding);
		}
		string sCol1BG = (string)userHash["Col1BG"];
		string sCol2BG = (string)userHash["Col2BG"];
	
		string sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssPrintedBelow, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		AppendHtmlBreak(responseBodyArrayList);


		// The div is written as a raw string and closed by the raw string appended after the loop,
		// so every per-event table appended in between sits inside it.
		string sOut = "<div id=\"inspect_assignments\">\r";
		responseBodyArrayList.Add( sOut);

		bool bFoundItem = false;

		int iItemNumber = 0;
		// This loop walks the events by index. bFoundItem only records that the index has passed
		// the end of the list.
		while (! bFoundItem)
		{
			int iEventType = 0;
			int iEventHasFormatting = 0;


			if (iItemNumber >= arrayListEventsEventID.Count)
			{
					bFoundItem = true;
			}
			else
			{
				iEventsEventID = (int)arrayListEventsEventID[iItemNumber];
				iEventType = (int)arrayListEventsType[iItemNumber];
				sEventText = (string)arrayListEventsText[iItemNumber];
				sEventHeading = (string)arrayListEventsHeading[iItemNumber];
				// The value from the Sort list is passed on as the description's formatting flag,
				// where 1 and 2 select the same two formats used for answers.
				iEventHasFormatting = (int)arrayListEventsSort[iItemNumber];
	
				displayInspectAssignmentTitleHeading( sEventText, sEventHeading, iEventType, iColBorder, iColCellSpacing, iColCellPadding, userHash, responseBodyArrayList);
				// The cluster table opened here is closed after the record rows.
				// displayInspectAssignmentDescriptionOfAssignment may close it and open a fresh
				// one, which keeps the begin and conclude calls paired.
				BeginHtmlTableWithStyle("inspect_assignments_cluster", userHash, responseBodyArrayList);

				displayInspectAssignmentDescriptionOfAssignment( sEventText, iEventType, iEventHasFormatting, iEventsEventID, intSyllabusID, intCourseID, intActorID, intActorLevel, iColBorder, iColCellSpacing, iColCellPadding, sCol1BG, sCol2BG, userHash, responseBodyArrayList);
	
				// Finds the first record whose EventID matches this event. iSuppressRecords stays
				// -1 when there is none and otherwise holds that record's index.
				bool bFound = false;
				int iSuppressRecords = -1;
				int iThatEvntIDInRecords = 0;
				while (! bFound)
				{
					if (iThatEvntIDInRecords < arrayListRecordsEventID.Count)
					{
						int iCandidateEventID = (int)arrayListRecordsEventID[iThatEvntIDInRecords];
						if (iCandidateEventID == iEventsEventID)
						{
							iRecordsEventID = iCandidateEventID;
							iSuppressRecords = iThatEvntIDInRecords;
							bFound = true;
						}
						else
						{
							iThatEvntIDInRecords++;
						}
					}
					else
					{
						bFound = true;
					}
				}

				// With no record, the four submission types get a row linking to their submit
				// page, and every event gets status cells called with record index -1.
				if (iSuppressRecords == -1)
				{
					if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS || iEventType == (int)cSerf.ITEM_WEBQUERY_READS || 
						iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT || iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
					{
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
						sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssSubmissionLabel, userHash, responseBodyArrayList);
						AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);

						BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 

						if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
						{
							// Each link uses the same command prefix that the matching form method
							// strips from Command, so the event ID follows the prefix directly:
							// SubmitWebfolio40 for event 40.
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?SubmitWebfolio" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetMiddle, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetEnd, userHash, responseBodyArrayList);
						}
						else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
						{
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?SubmitWebquery" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetMiddle, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetEnd, userHash, responseBodyArrayList);
						}
						else if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
						{
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedSubmitBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?SubmitEmbedded" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedSubmitSubmit, userHash, responseBodyArrayList) + "</a>";
							sMsg = sMsg + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedSubmitEnd, userHash, responseBodyArrayList);
						}
						else if (iEventType == (int)cSerf.ITEM_AJAX_GRADED_LAUNCH)
						{
							sMsg = "This is an autograded assignment that returns a score when done.";
						}
						else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
						{
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?SubmitFileAssignment" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetMiddle, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotYetEnd, userHash, responseBodyArrayList);
						}
						AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
					}
			
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
					sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssRecordsLabel, userHash, responseBodyArrayList);
					AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 
					displayDateGradeRetryTrackingWeightDeadlineCells( intActorID,iItemNumber, iSuppressRecords, iEventsEventID, iEventType, sEventHeading, intSyllabusID, intCalendarID, intCourseID, cSerf.sMyIPAddress, arrayListRecordsDateTime, arrayListRecordsGrade, arrayListRecordsRetry, arrayListEventsTracking, arrayListEventsWeight, arrayListEventsType, arrayListEventsDeadline, arrayListEventsGallery, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				}
				else
				{
					// Records for one event are taken as a consecutive run starting at the first
					// match. The loop shows each entry and stops at the first entry with another
					// EventID or at the end of the list. With record event IDs [40, 40, 55] and
					// event 40, indices 0 and 1 are shown.
					while (iSuppressRecords < arrayListRecordsEventID.Count && iEventsEventID == iRecordsEventID)
					{
						displayInspectAssignmentsStudentSubmission( arrayListRecordsAnswer, arrayListRecordsFormatAns, iSuppressRecords, iEventType, sEventText, iColBorder, iColCellSpacing, iColCellPadding, sCol1BG, sCol2BG, userHash, responseBodyArrayList);

						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
						sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssRecordsLabel, userHash, responseBodyArrayList);
						AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);

						BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 
						displayDateGradeRetryTrackingWeightDeadlineCells( intActorID,iItemNumber, iSuppressRecords, iEventsEventID, iEventType, sEventHeading, intSyllabusID, intCalendarID, intCourseID, cSerf.sMyIPAddress, arrayListRecordsDateTime, arrayListRecordsGrade, arrayListRecordsRetry, arrayListEventsTracking, arrayListEventsWeight, arrayListEventsType, arrayListEventsDeadline, arrayListEventsGallery, userHash, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
				
						// Feedback is optional. A null or empty value adds no instructor-comment
						// row.
						string sFeedback = (string)arrayListRecordsFeedback[iSuppressRecords];
						if (sFeedback != null && sFeedback.CompareTo("") != 0)
						{
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssInstructorComment, userHash, responseBodyArrayList);
							AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 

							// Feedback is expanded from the long-strings table when it starts with
							// the header, decoded, formatted by FormatFdbk (1 for plain text, 2
							// for pre-wrapped at 68 columns), and then passed through special-code
							// replacement.
							if (sFeedback.StartsWith(cSerf.FILEPROBEHEADER))
							{
								sFeedback = GetSegmentsFromLongStringIntoString(sFeedback.Substring(8), false, userHash, responseBodyArrayList);
							}

							sFeedback = ConvertHtmlHexCodesToChars(sFeedback, false);
							int iHasFormatting = (int)arrayListRecordsFormatFdbk[iSuppressRecords];
							if (iHasFormatting == 1)
							{
								sFeedback = FormatAsciiForHtmlAppearance(sFeedback, true, true);
							}
							else if (iHasFormatting == 2)
							{
								sFeedback = ReformatStringSoLongestLineIsLimitedInLength(68, sFeedback, false, userHash, responseBodyArrayList);
								sFeedback = "<pre>" + sFeedback + "</pre>";
							}
							sFeedback = ReplaceSerfSpecialCodesInText(sFeedback, userHash, responseBodyArrayList);

							AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sFeedback, false, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
						}
						// After the increment the next record's EventID is read only while the
						// index is in range. Past the end, the first loop condition ends the run.
						iSuppressRecords++;
						if (iSuppressRecords < arrayListRecordsEventID.Count)
						{
							iRecordsEventID = (int)arrayListRecordsEventID[iSuppressRecords];
						}
					}
				}

				ConcludeHtmlTable(responseBodyArrayList, true);
				AppendHtmlBreak(responseBodyArrayList);

				iItemNumber++;
			}
		}
			
		// Closes the div opened before the loop and appends the options block below the list.
		sOut = "</div> <!-- ends inspect_assignments -->\r";
		responseBodyArrayList.Add( sOut);
		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
	}//end of inspectAssignments
	/// <summary>
	/// Appends the Submission or Answer row for one record. For URL, query, embedded and file
	/// events the stored answer is hex-decoded, long keys are expanded, and the ~~Commentary~~ part
	/// is formatted by the record's FormatAns value. For the listed exam-style items the decoded
	/// answer is shown, and multiple-choice answers are turned into a choice number and text by
	/// Item. Other types append nothing.
	/// </summary>
	public void displayInspectAssignmentsStudentSubmission(ArrayList recordsAnswerArrayList, ArrayList recordsFormattingAnsArrayList, 
		int iRecordsNumber,	int iEventType, string sEventText, int iColBorder, int iColCellSpacing, int iColCellPadding, string sCol1BG, string sCol2BG, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int iFormatting = -1;
		string response = "";
		string sMsg = "";

		if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS || iEventType == (int)cSerf.ITEM_WEBQUERY_READS 
			|| iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT || iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssSubmissionLabel, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 
			// The stored answer is decoded from hex codes first, so the header test below runs on
			// the decoded text.
			response = (string)recordsAnswerArrayList[iRecordsNumber];
			string sText = ConvertHtmlHexCodesToChars(response, false);
		
			// For URL events the address becomes a link to itself, followed by the formatted
			// commentary after a paragraph break. URL and embedded text is not appended inside
			// these blocks; the closing branches of the if-chain below print it through
			// FormatAsciiForHtmlAppearance.
			if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
			{
				if (sText.StartsWith(cSerf.FILEPROBEHEADER))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				int iCommentaryStart = sText.IndexOf( "~~Commentary~~");
				string sCommentary = "";
				if (iCommentaryStart != -1)
				{
					sCommentary = sText.Substring( iCommentaryStart + 14);
					sText = "" + sText.Substring( 0, iCommentaryStart);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				sText = "<a href=\"" + sText + "\">" + sText + "</a>";
				if (sCommentary.Length > 0)
				{
					sCommentary = ConvertHtmlHexCodesToChars(sCommentary, false);
					iFormatting = (int)recordsFormattingAnsArrayList[iRecordsNumber];
					if (iFormatting == 1)
					{
						sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
					}
					else if (iFormatting == 2)
					{
						sCommentary = ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList);
						sCommentary = "<pre>" + sCommentary + "</pre>";
					}
					sText = sText + "<p>" + sCommentary;
				}
			}

			// Embedded answers are always "Done", so the text is replaced by the translated
			// submitted message, followed by the student-commented label and the formatted
			// commentary when there is one.
			if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
			{
				if (sText.StartsWith(cSerf.FILEPROBEHEADER))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				int iCommentaryStart = sText.IndexOf( "~~Commentary~~");
				string sCommentary = "";
				if (iCommentaryStart != -1)
				{
					sCommentary = sText.Substring( iCommentaryStart + 14);
					sText = "" + sText.Substring( 0, iCommentaryStart);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				sText = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedSubmitted, userHash, responseBodyArrayList);
				if (sCommentary.Length > 0)
				{
					sCommentary = ConvertHtmlHexCodesToChars(sCommentary, false);
					iFormatting = (int)recordsFormattingAnsArrayList[iRecordsNumber];
					if (iFormatting == 1)
					{
						sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
					}
					else if (iFormatting == 2)
					{
						sCommentary = ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList);
						sCommentary = "<pre>" + sCommentary + "</pre>";
					}
					sText = sText + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusEmbeddedStudentCommented, userHash, responseBodyArrayList) + sCommentary;
				}
			}

			// Query answers are expanded, decoded and then formatted as a whole by FormatAns: 1
			// for plain text, 2 for pre-wrapped at 68 columns.
			if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
			{
				if (sText.StartsWith(cSerf.FILEPROBEHEADER))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				iFormatting = (int)recordsFormattingAnsArrayList[iRecordsNumber];
				if (iFormatting == 1)
				{
					sText = FormatAsciiForHtmlAppearance(sText, true, true);
				}
				else if (iFormatting == 2)
				{
					sText = ReformatStringSoLongestLineIsLimitedInLength(68, sText, false, userHash, responseBodyArrayList);
					sText = "<pre>" + sText + "</pre>";
				}
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
			{
				// For a file answer only the text before the first ~~~ is shown, and the
				// commentary follows after a paragraph break.
				if (sText.StartsWith(cSerf.FILEPROBEHEADER))
				{
					sText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				}
				sText = ConvertHtmlHexCodesToChars(sText, false);
				int iCommentaryStart = sText.IndexOf( "~~Commentary~~");
				string sCommentary = "";
				if (iCommentaryStart != -1)
				{
					sCommentary = sText.Substring( iCommentaryStart + 14);
					sText = "" + sText.Substring( 0, iCommentaryStart);
				}

				int iNameEnd = sText.IndexOf("~~~");
				if (iNameEnd != -1)
				{
					sText = "" + sText.Substring(0, iNameEnd);
				}
				if (sCommentary.Length > 0)
				{
					sCommentary = ConvertHtmlHexCodesToChars(sCommentary, false);
					iFormatting = (int)recordsFormattingAnsArrayList[iRecordsNumber];
					if (iFormatting == 1)
					{
						sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
					}
					else if (iFormatting == 2)
					{
						sCommentary = ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList);
						sCommentary = "<pre>" + sCommentary + "</pre>";
					}
					sText = sText + "<p>" + sCommentary;
				}
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			}
			else if (sText.StartsWith(cSerf.FILEPROBEHEADER))
			{
				// A key-form answer of any other type is expanded, decoded and shown as formatted
				// plain text.
				string sLongText = GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(sLongText, false), true, true), false, responseBodyArrayList);
			}
			else
			{
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(sText, true, true), false, responseBodyArrayList);
			}

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
	
		else if (iEventType == (int)cSerf.ITEM_TRUE_FALSE || iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE 
			|| iEventType == (int)cSerf.ITEM_FILL_IN || iEventType == (int)cSerf.ITEM_SHORT_ANSWER
			|| iEventType == (int)cSerf.ITEM_SLIDER_SCALE || iEventType == (int)cSerf.ITEM_IMAGEMAP
			|| iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM)
		{
			// The label is the external-message text for ITEM_EXTERNAL_ITEM and the answer label
			// for every other item type in this branch.
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
			
			if (iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM)
			{
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssExtMsgLabel, userHash, responseBodyArrayList);
			}
			else
			{
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssAnswerLabel, userHash, responseBodyArrayList);
			}

			AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 
			response = (string)recordsAnswerArrayList[iRecordsNumber];
			response = ConvertHtmlHexCodesToChars(response, false);
			if (response.StartsWith(cSerf.FILEPROBEHEADER))
			{
				response = GetSegmentsFromLongStringIntoString(response.Substring(8), false, userHash, responseBodyArrayList);
			}
			string sText = response;
			// For multiple-choice items the raw answer is mapped through the event text to a
			// choice number and string. A result of "-1" leaves the cell empty.
			if (iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE)
			{
				Item item = new Item();
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssChoiceNumber, userHash, responseBodyArrayList);
				string sChoice = item.getChoiceNumberAndStringForResponseToMultipleChoiceItem( sEventText, sText, userHash, responseBodyArrayList);
				if (sChoice == "-1")
				{
					sText = "";
				}
				else
				{
					sText = sMsg + sChoice;
				}
			}
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(sText, true, true), false, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
	}//end of displayInspectAssignmentsStudentSubmission( )
	/// <summary>
	/// Appends the description of one event inside the caller's cluster table. Exam-style items are
	/// drawn by Item.HtmlDisplayItem in syllabus mode at their syllabus position, after which the
	/// method closes the cluster table and opens a new one with the same style, so the caller's
	/// later ConcludeHtmlTable still matches. Other events get an Assignment row with the event
	/// text expanded, decoded, embedded strings replaced, formatted by intFormattingFdbk and
	/// special codes replaced.
	/// </summary>
	public void displayInspectAssignmentDescriptionOfAssignment(string sEventText, int iEventType, int intFormattingFdbk, int iEventsEventID,
		int intSyllabusID, int intCourseID, int intActorID, int intActorLevel, int iColBorder, int iColCellSpacing, int iColCellPadding, string sCol1BG, string sCol2BG,
		Hashtable userHash, ArrayList responseBodyArrayList)
	{
		Roster roster = new Roster();
		int iOriginalID = (int)userHash["ID"];
		int iOriginalLevel = (int)userHash["Level"];
		string sMsg = "";
		string sMsg2 = "";
		int intStandardButtonWidthInPixels = 2;

		if (iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE || iEventType == (int)cSerf.ITEM_SHORT_ANSWER
			|| iEventType == (int)cSerf.ITEM_FILL_IN || iEventType == (int)cSerf.ITEM_TRUE_FALSE
			|| iEventType == (int)cSerf.ITEM_SLIDER_SCALE || iEventType == (int)cSerf.ITEM_IMAGEMAP
			|| iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM|| iEventType == (int)cSerf.ITEM_AJAX_GRADED_LAUNCH)
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_exam_item",responseBodyArrayList, 0, 0,"",""); 
			Item item = new Item();
			// The event's position in the syllabus is passed to HtmlDisplayItem as a string, along
			// with the event ID.
			int iExamIndex = WhatSyllabusPositionIsThisEventID(intSyllabusID, iEventsEventID, userHash, responseBodyArrayList);
			string stringExamIndex = "" + iExamIndex;
			item.HtmlDisplayItem(sEventText, cSerf.DISPLAYforSYLLABUS, 0, intStandardButtonWidthInPixels, stringExamIndex,
				iEventsEventID + "", "", "", "", "", "", "", userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
		
			BeginHtmlTableWithStyle("inspect_assignments_cluster", userHash, responseBodyArrayList);

			return;
		}

		// otherwise
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_1",responseBodyArrayList, 0, 0,"",""); 
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssAssignmentLabel, userHash, responseBodyArrayList);
		AppendHtmlText( "", cSerf.COL1TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);

		BeginHtmlTableCellWithStyleClass("inspect_assignments_cluster_column_2",responseBodyArrayList, 0, 0,"",""); 
		// Long event text is expanded from the long-strings table before it is decoded from hex
		// codes.
		if (sEventText.StartsWith(cSerf.FILEPROBEHEADER))
		{
			sEventText = GetSegmentsFromLongStringIntoString(sEventText.Substring(8), false, userHash, responseBodyArrayList);
		}
		sEventText = ConvertHtmlHexCodesToChars(sEventText, false);

		// Embedded-assignment strings are replaced using the actor and level passed in, together
		// with the session's own ID and Level.
		if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
		{
			sMsg2 = sEventText;
			sMsg2 = ReplaceEmbeddedAssignmentStringsInString(sMsg2, intActorID + "", intActorLevel + "", intCourseID + "", intSyllabusID + "", roster.getRosterIDforCourse(intCourseID, userHash, responseBodyArrayList), iEventsEventID + "", GetInstructorIDofCourse(intCourseID, userHash, responseBodyArrayList), iOriginalID, iOriginalLevel, userHash, responseBodyArrayList);
			sEventText = sMsg2;
		}
		// Flag 1 reformats plain text with FormatAsciiForHtmlAppearance, and flag 2 wraps lines at
		// 68 columns inside pre tags. Any other value leaves the text as it is.
		if (intFormattingFdbk == 1)
		{
			sEventText = FormatAsciiForHtmlAppearance(sEventText, true, true);
		}
		else if (intFormattingFdbk == 2)
		{
			sEventText = ReformatStringSoLongestLineIsLimitedInLength(68, sEventText, false, userHash, responseBodyArrayList);
			sEventText = "<pre>" + sEventText + "</pre>";
		}

		sEventText = ReplaceSerfSpecialCodesInText(sEventText, userHash, responseBodyArrayList);

		AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sEventText, false, responseBodyArrayList);

		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
	}//end of displayInspectAssignmentDescriptionOfAssignment( )
	/// <summary>
	/// Writes a 610-wide two-cell table: the title on the left and the translated kind of activity
	/// on the right. Item types take their title from the event text through GetItemTitle. Module
	/// types pass the heading, which displayDateGradeRetryTrackingWeightDeadlineCells parses as the
	/// module number, to GetModuleTitle. All other types show the heading unchanged.
	/// </summary>
	public void displayInspectAssignmentTitleHeading(string sEventText, string sEventHeading, int iEventType, int iColBorder, int iColCellSpacing, int iColCellPadding, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sMsg = "";

		BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, "610", "", "", responseBodyArrayList);
	
		BeginHtmlTableRow(responseBodyArrayList);

		BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
		
		sMsg = sEventHeading;
		if (iEventType == (int)cSerf.ITEM_TRUE_FALSE || iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE 
			|| iEventType == (int)cSerf.ITEM_FILL_IN || iEventType == (int)cSerf.ITEM_SHORT_ANSWER
			|| iEventType == (int)cSerf.ITEM_SLIDER_SCALE || iEventType == (int)cSerf.ITEM_IMAGEMAP
			|| iEventType == cSerf.ITEM_EXTERNAL_ITEM)
		{
			sMsg = GetItemTitle( sEventText, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MODULE_PARENT || iEventType == cSerf.ITEM_MODULE_STRAND 
			|| iEventType == cSerf.ITEM_MODULE_SURVEY || iEventType == cSerf.ITEM_MODULE_DIAGNOSTIC)
		{
			sMsg = GetModuleTitle( sMsg, userHash, responseBodyArrayList);
		}
		AppendHtmlHeading( sMsg, false, true, 1, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);

		BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);

		// Each type maps to its own label. For a type not listed here sActivityType stays null
		// when it is passed to AppendHtmlHeading.
		string sActivityType = null;
		if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssWebfolioLabel, userHash, responseBodyArrayList);
		}

		else if (iEventType == (int)cSerf.ITEM_MODULE_OBSERVE_ONLY)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssObserveLabel, userHash, responseBodyArrayList);
		}

		else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssQueryLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssFileLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssEmbeddedLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_AJAX_GRADED_LAUNCH)
		{
			sActivityType = "Ajax Autograded Launch";
		}
		else if (iEventType == (int)cSerf.ITEM_TRUE_FALSE)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssTrueFalseLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssChoiceLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_FILL_IN)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssFillinLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_SHORT_ANSWER)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssShortAnsLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_SLIDER_SCALE)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssSliderLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MODULE_PARENT)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssExamLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MODULE_STRAND)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStrandLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_IMAGEMAP)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssImageMapLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MODULE_SURVEY)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssSurveyLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_MODULE_DIAGNOSTIC)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssAssessLabel, userHash, responseBodyArrayList);
		}
		else if (iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM)
		{
			sActivityType = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssExternalLabel, userHash, responseBodyArrayList);
		}

		AppendHtmlHeading( sActivityType, false, false, 0, userHash, responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
	}//end of displayInspectAssignmentTitleHeading( )
	/// <summary>
	/// Appends a nested table of status rows for one event and, when iRecordsNumber is not -1, one
	/// record: date, grade or progress, retry link, tracking notice, deadline, weight and gallery
	/// link. iEventNumber indexes the event lists and iRecordsNumber the separate record lists. For
	/// module events it first works out whether the module is past its deadline, not yet open or
	/// outside its daily hours, then lets ModulePropertiesPermitAnsweringThisEventWhen override
	/// those flags.
	/// </summary>
	public void displayDateGradeRetryTrackingWeightDeadlineCells(int intUserID, int iEventNumber, int iRecordsNumber, int iEventsEventID, int iEventType, 
		string sEventHeading, 
		int intSyllabusID, int intCalendarID, int intCourseID, string sIPAddress,
		ArrayList recordsDateArrayList, ArrayList recordsGradeArrayList, ArrayList recordsRetryArrayList,
		ArrayList eventTrackingArrayList, ArrayList eventWeightArrayList, ArrayList eventTypeArrayList,
		ArrayList eventDeadlineArrayList, ArrayList eventGalleryArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sReply = null;
		string sMsg = "";
		string Col2BG = (string)userHash["Col2BG"];
		Exam exam = new Exam();
		Syllabus syllabus = new Syllabus();
		int iModuleNumber = -1;
		bool bExceedDeadline = false;
		bool bBeforeStart = false;
		bool bOutsideCountingHours = false;
		long lModuleStartDate = -1;
		long lModuleEndDate = -1;
		int iDelayGrading = 0;
		int intModuleAhead = 0;		
		JavaDate jdStartingDate = null;
		JavaDate jdTargetDate = null;
		JavaDate jdExtensionDate = null;
		int iYearIn = 0;
		int iMonthIn = 0;
		int iDateIn = 0;
		long lDeadlineDateWithExtension = 0;
		long lDateToday = 0;
		long lPostModuleAhead = 0;
		bool bModuleAhead = false;
		string sAheadDateDestructibleDisplayStringOnlyIfNotNull = "";
		// The current server time is passed through AdjustDateTimeAccordingToTimeZone and wrapped
		// in a JavaDate. Every comparison with today further down uses this shifted value.
		long localServerCalendarNow = (new JavaDate()).getTime();
		long localCalendarShiftedSinceItMatchesDatabaseTimestampsFormat = AdjustDateTimeAccordingToTimeZone(localServerCalendarNow, userHash, responseBodyArrayList);
		JavaDate localCalendarShifted = new JavaDate(localCalendarShiftedSinceItMatchesDatabaseTimestampsFormat);
		ArrayList aheadDateWindowArrayList = null;
		// TimeZone in userHash is read as an int and feeds the TimeZone instance, whose hour and
		// minute shifts are used only in the deadline row.
		int iModuleTimeZoneHourShifter = (int)userHash["TimeZone"];
		TimeZone timeZoneInstance = new TimeZone(iModuleTimeZoneHourShifter);
		int iUserTimeZoneHourShiftValue = 0;
		int iUserTimeZoneMinuteShiftValue = 0;
		string sPreventSkippingAndGoingBackward = "";
		// When NoResubmitFileBeforeGrading equals yes in any letter case, the grade row is left
		// out for file assignments.
		if (userHash.ContainsKey("NoResubmitFileBeforeGrading"))
		{
			sPreventSkippingAndGoingBackward = (string)userHash["NoResubmitFileBeforeGrading"];
		}

		Records records = new Records();

		BeginHtmlTableWithStyle("inspect_assignments_records", userHash, responseBodyArrayList);

		// The submission date row appears only when a record exists, formatted from the record's
		// DateTime value.
		if (iRecordsNumber != (-1))
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssDateLabel, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
			long lDateTime = (long)recordsDateArrayList[iRecordsNumber];
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, SerfDateString(true, userHash, lDateTime, false, true, true, false, false), false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

		}
		// For module types the event heading holds the module number. Convert.ToInt32 requires it
		// to be a plain integer, and the number then drives every module lookup below.
		if (iEventType == (int)cSerf.ITEM_MODULE_PARENT || iEventType == cSerf.ITEM_MODULE_STRAND || iEventType == cSerf.ITEM_MODULE_SURVEY || iEventType == cSerf.ITEM_MODULE_DIAGNOSTIC)
		{
			iModuleNumber = System.Convert.ToInt32( sEventHeading);
			iDelayGrading = GetDelayDaysOfModule(iModuleNumber, userHash, responseBodyArrayList);
			intModuleAhead = GetAheadDaysOfModule(iModuleNumber, userHash, responseBodyArrayList);
			lModuleStartDate = GetStartTimeOfModule( iModuleNumber, userHash, responseBodyArrayList);
			lModuleEndDate = GetStopTimeOfModule( iModuleNumber, userHash, responseBodyArrayList);
			bExceedDeadline = false;
		

			bBeforeStart = false;
			bOutsideCountingHours = false;
			sAheadDateDestructibleDisplayStringOnlyIfNotNull = "";
			long planned = syllabus.getDateEventIsScheduled(iEventsEventID, intSyllabusID, intCalendarID, userHash, responseBodyArrayList);
			// Delay days above 0 set the last allowed moment to one minute before the start of the
			// day after planned + delay. A module planned for 10 March with 2 delay days gets a
			// target of 13 March 00:00 and a deadline of 12 March 23:59.
			if (planned != (-1) && iDelayGrading > 0)
			{
				jdStartingDate = new JavaDate(planned);
				iYearIn = jdStartingDate.getYear();
				iMonthIn = jdStartingDate.getMonth();
				iDateIn = jdStartingDate.getDate();
				jdTargetDate = new JavaDate(iYearIn, iMonthIn, iDateIn + iDelayGrading + 1);
				lDeadlineDateWithExtension = jdTargetDate.getTime() - 60000;
				lDateToday = localCalendarShifted.getTime();
				if (lDateToday > lDeadlineDateWithExtension)
				{
					bExceedDeadline = true;
				}
			}
			// Unlike the positive-delay case, a deadline that has not passed also prepares the
			// must-complete-by sentence, which is appended after the take-exam link.
			if (planned != (-1) && iDelayGrading == (-1))	// unlimited delay, so accept if no later than 11:59 pm on day schedule called for it
			{
				jdStartingDate = new JavaDate(planned);
				iYearIn = jdStartingDate.getYear();
				iMonthIn = jdStartingDate.getMonth();
				iDateIn = jdStartingDate.getDate();
				jdTargetDate = new JavaDate(iYearIn, iMonthIn, iDateIn + 1);
				lDeadlineDateWithExtension = jdTargetDate.getTime() - 60000;
				lDateToday = localCalendarShifted.getTime();
				if (lDateToday > lDeadlineDateWithExtension)
				{
					bExceedDeadline = true;
				}
				else
				{
					sAheadDateDestructibleDisplayStringOnlyIfNotNull = " " + GetTranslatedOrDefaultText(cSerf.TRANS_YouMustCompleteItBy, userHash, responseBodyArrayList) + " " + SerfDateString(false, userHash, lDeadlineDateWithExtension, false, true, true, false, true) + ".";
				}
			}
			bModuleAhead = false;
			// Ahead days above 0 open the module that many days plus one before the planned date.
			// Planned for 10 March with 3 ahead days, it opens at 6 March, and any earlier time
			// sets bBeforeStart.
			if (planned != (-1) && intModuleAhead > 0)
			{
				jdStartingDate = new JavaDate(planned);
				iYearIn = jdStartingDate.getYear();
				iMonthIn = jdStartingDate.getMonth();
				iDateIn = jdStartingDate.getDate();
				jdExtensionDate = new JavaDate(iYearIn, iMonthIn, iDateIn - (intModuleAhead + 1));
				lPostModuleAhead = jdExtensionDate.getTime();
				bModuleAhead = false;
				lDateToday = localCalendarShifted.getTime();
				if (lDateToday < lPostModuleAhead)
				{
					bBeforeStart = true;
				}
			}
			// Ahead days of -1 open the module on the planned day itself, with no earlier access.
			if (planned != (-1) && intModuleAhead == (-1))
			{
				jdStartingDate = new JavaDate(planned);
				iYearIn = jdStartingDate.getYear();
				iMonthIn = jdStartingDate.getMonth();
				iDateIn = jdStartingDate.getDate();
				jdExtensionDate = new JavaDate(iYearIn, iMonthIn, iDateIn);
				lPostModuleAhead = jdExtensionDate.getTime();
				bModuleAhead = false;
				lDateToday = localCalendarShifted.getTime();
				if (lDateToday < lPostModuleAhead)
				{
					bBeforeStart = true;
				}
			}
			// The daily window applies only when both module times are set and the end is later
			// than the start. The current time becomes seconds since midnight (14:30 gives 14*3600
			// + 30*60 = 52200) and is compared with both time-zone-shifted module times.
			if (lModuleStartDate != (-1)  && lModuleEndDate != (-1)  && lModuleEndDate > lModuleStartDate)
			{
				int hoursNow = localCalendarShifted.getHours();
				int minutesNow = localCalendarShifted.getMinutes();
				long lNowHoursFromMidnight = hoursNow*3600 + minutesNow * 60;

				if (lNowHoursFromMidnight < ShiftModuleTimeByTimeZoneIfAny(userHash, lModuleStartDate) || lNowHoursFromMidnight > ShiftModuleTimeByTimeZoneIfAny(userHash, lModuleEndDate))
				{
					bOutsideCountingHours = true;
				}
			}

			// Module properties take precedence. NOW clears all three flags and uses index 1 of
			// the returned window, when not -1, for the must-complete-by sentence. FUTURE marks
			// the module not yet open, with its opening date read from userHash. PAST marks the
			// deadline as passed. Any other result keeps the schedule-based flags.
			int iHowWhenSubmitFlashLimitingOccurs = ModulePropertiesPermitAnsweringThisEventWhen(iEventsEventID, intUserID, intCourseID, intSyllabusID, userHash, responseBodyArrayList);
			if (iHowWhenSubmitFlashLimitingOccurs == (int)cSerf.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NOW)
			{
				bExceedDeadline = false;
				bBeforeStart = false;
				bOutsideCountingHours = false;
				aheadDateWindowArrayList = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(iEventsEventID, intUserID, intCourseID, intSyllabusID, userHash, responseBodyArrayList);
				lDeadlineDateWithExtension = (long)aheadDateWindowArrayList[1];
				if (lDeadlineDateWithExtension != (-1))
				{
					sAheadDateDestructibleDisplayStringOnlyIfNotNull = " " + GetTranslatedOrDefaultText(cSerf.TRANS_YouMustCompleteItBy, userHash, responseBodyArrayList) + " " + SerfDateString(true, userHash, lDeadlineDateWithExtension, false, true, true, false, true) + ".";
				}
			}
			else if (iHowWhenSubmitFlashLimitingOccurs == (int)cSerf.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_FUTURE)
			{
				bBeforeStart = true;
				bExceedDeadline = false;
				lPostModuleAhead = (long)userHash["ModuleAheadDateFromModuleProperties"];
				bModuleAhead = true;
			}
			else if (iHowWhenSubmitFlashLimitingOccurs == (int)cSerf.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_PAST)
			{
				bExceedDeadline = true;
				bBeforeStart = false;
			}
		}

		// The grade row is drawn unless the event is a file assignment and the no-resubmit setting
		// is on.
		if (! ((iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS) && (sPreventSkippingAndGoingBackward.ToLower().Equals("yes"))))
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssGradeLabel, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
			if (iRecordsNumber != (-1))
			{
				sReply = (string)recordsGradeArrayList[iRecordsNumber];
			}
			if (sReply == null)
			{
				sReply = "";
			}
			// No record, or a blank grade, gives the not-yet-graded text. For the three submission
			// types with a record, a link to change the submission is added. Item and module types
			// replace the whole text with their own not-answered or not-begun status.
			if (iRecordsNumber == (-1) || sReply.CompareTo("") == 0)
			{
				sReply = "Your instructor has not yet assigned a grade.";
				if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS && iRecordsNumber != (-1))
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?SubmitWebfolio" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeEnd, userHash, responseBodyArrayList);
				}
				if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS && iRecordsNumber != (-1))
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?SubmitWebquery" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeEnd, userHash, responseBodyArrayList);
				}
				if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS && iRecordsNumber != (-1))
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?SubmitFileAssignment" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssStillChangeEnd, userHash, responseBodyArrayList);
				}
				if (iEventType == (int)cSerf.ITEM_TRUE_FALSE || iEventType == (int)cSerf.ITEM_MULTIPLE_CHOICE
					|| iEventType == (int)cSerf.ITEM_FILL_IN || iEventType == (int)cSerf.ITEM_SHORT_ANSWER
					|| iEventType == (int)cSerf.ITEM_SLIDER_SCALE || iEventType == (int)cSerf.ITEM_IMAGEMAP
					|| iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM || iEventType == cSerf.ITEM_AJAX_GRADED_LAUNCH)
				{
					sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotAnsweredItem, userHash, responseBodyArrayList);
				}
				else if (iEventType == (int)cSerf.ITEM_MODULE_PARENT)
				{
					// An exam not yet taken reports, in this order of precedence, a passed
					// deadline, a future opening date, being outside the daily hours, or else the
					// take-exam link with any due-date sentence.
					sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectAssNotTakenExam, userHash, responseBodyArrayList);
					if (bExceedDeadline)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectExamDeadlinePassed, userHash, responseBodyArrayList);
					}
					else if (bBeforeStart)
					{
						// bModuleAhead is set only by the FUTURE case. It changes only the first
						// argument of SerfDateString for the opening date.
						if (bModuleAhead)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(true, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
						}
						else
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
						}
					}
					else if (bOutsideCountingHours)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowBegin, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowEnd, userHash, responseBodyArrayList);
					}
					else
					{
						// Launch links join MODULE_LAUNCHED_FROM_SYLLABUS, the heading, the event
						// ID and the syllabus ID with dots. With heading 4, event 40 and syllabus
						// 7 the command is takeExam followed by that constant and .4.40.7.
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?takeExam" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeEnd, userHash, responseBodyArrayList);
						if (sAheadDateDestructibleDisplayStringOnlyIfNotNull.Length > 0)
						{
							sReply = sReply + sAheadDateDestructibleDisplayStringOnlyIfNotNull;
						}
					}
				}
				else if (iEventType == (int)cSerf.ITEM_MODULE_STRAND)
				{
					sReply = "You have not begun this strand yet.";
					if (bExceedDeadline)
					{
						sReply = sReply + "The deadline for beginning this strand has passed, however.";
					}
					else if (bBeforeStart)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
					}
					else if (bOutsideCountingHours)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNowEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " You can <a href=\"" + sIPAddress + "/Default.aspx?beginStrand" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">begin this strand</a> whenever you are ready.";
					}
				}
				else if (iEventType == (int)cSerf.ITEM_MODULE_SURVEY)
				{
					sReply = "You have not begun this survey yet.";
					if (bExceedDeadline)
					{
						sReply = sReply + " The deadline for beginning this survey has passed, however.";
					}
					else if (bBeforeStart)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
					}
					else if (bOutsideCountingHours)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNowEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?takeSurvey" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanTakeEnd, userHash, responseBodyArrayList);
					}
				}
				else if (iEventType == (int)cSerf.ITEM_MODULE_DIAGNOSTIC)
				{
					sReply = "You have not begun this self-assessment yet.";
					if (bExceedDeadline)
					{
						sReply = sReply + " The deadline for beginning this assessment has passed, however.";
					}
					else if (bBeforeStart)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
					}
					else if (bOutsideCountingHours)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNowEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?beginDiagnostic" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeEnd, userHash, responseBodyArrayList);
					}
				}
			}

			else if (iEventType == (int)cSerf.ITEM_MODULE_PARENT)
			{
				// With a record and a grade, the exam row starts from the most recent score. A
				// score of -1 switches to the no-score text.
				int iScore = exam.getMostRecentScoreOnModule( iModuleNumber, intUserID, intCourseID, intSyllabusID, iEventsEventID, userHash, responseBodyArrayList);

				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnExamWasBegin, userHash, responseBodyArrayList) + iScore + GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnExamWasEnd, userHash, responseBodyArrayList);
				if (iScore == (-1))
				{
					sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectNoScoreOnExam, userHash, responseBodyArrayList);
				}

				// A grade starting with pt is a point count. "pt3" gives 3; when that differs from
				// the exam score the message reports 3 points and iScore becomes 300 for the pass
				// comparison. Other grades go through computePointsForGrade and are reported as a
				// percentage.
				string sReport = (string)recordsGradeArrayList[iRecordsNumber];
				int iFinalGrade = -1;
				if (sReport.StartsWith("pt"))
				{
					iFinalGrade = System.Convert.ToInt32( sReport.Substring(2));
				}
				else
				{
					iFinalGrade = records.computePointsForGrade(sReport, userHash);
				}
				if (iFinalGrade != (-1) && iFinalGrade != iScore)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreBegin, userHash, responseBodyArrayList);
					if (sReport.StartsWith("pt"))
					{
						if (sReport == "pt1")
						{
							sReply = sReply + iFinalGrade + " point";
						}
						else
						{
							sReply = sReply + iFinalGrade + " points";
						}
						iScore = iFinalGrade * 100;
					}
					else
					{
						sReply = sReply + iFinalGrade + "%";
						iScore = iFinalGrade;
					}
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreEnd, userHash, responseBodyArrayList );
				}

				// The pass sentence appears only when the module has a criterion above 0, using
				// the score as it stands after any instructor change.
				int iPassScore = exam.getCriterionScoreForModule(iModuleNumber, userHash, responseBodyArrayList);
				if (iPassScore > 0)
				{
					if (iScore >= iPassScore)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedExam, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedExamEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedExam, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedExamEnd, userHash, responseBodyArrayList);
					}
				}

				// Allowed retries plus one is the total number of attempts. With 2 retries and 3
				// attempts taken, 3 < 3 is false, so the cannot-retake text is shown instead of
				// another launch link.
				int iRetriesAllowed = GetRetriesAllowedOnModule( iModuleNumber, userHash, responseBodyArrayList);
				if (iRetriesAllowed > 0)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesBegin, userHash, responseBodyArrayList);
					int iTimesTaken = GetTimesThisModuleTaken( iModuleNumber, intCourseID, intSyllabusID, iEventsEventID, intUserID, userHash, responseBodyArrayList);
					sReply = sReply + " " + iTimesTaken;
					if (iTimesTaken != 1)
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesTimePlural, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesTimeWord, userHash, responseBodyArrayList);
					}
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesTimeEnd, userHash, responseBodyArrayList);
					if (iTimesTaken < iRetriesAllowed + 1)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesAllowedBegin, userHash, responseBodyArrayList) + (iRetriesAllowed + 1) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamRetriesAllowedEnd, userHash, responseBodyArrayList);
						if (bExceedDeadline)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectExamDeadlinePassed, userHash, responseBodyArrayList);
						}
						else if (bBeforeStart)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_InspectNotScheduledEnd, userHash, responseBodyArrayList);
						}
						else if (bOutsideCountingHours)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowBegin, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotTakeNowEnd, userHash, responseBodyArrayList);
						}
						else
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?takeExam" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCanTakeEnd, userHash, responseBodyArrayList);
						}
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamCannotRetake, userHash, responseBodyArrayList);
					}
				}

				// A reviewing setting of 1 adds the link for looking back over the taken exam.
				int iReviewAllowed = GetReviewingSettingForModule( iModuleNumber, userHash, responseBodyArrayList);
				if (iReviewAllowed == 1)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamReviewBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?reviewExam" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamReviewHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusExamReviewEnd, userHash, responseBodyArrayList);
				}
			}
			else if (iEventType == (int)cSerf.ITEM_MODULE_STRAND)
			{
				// Strands, surveys and assessments read their grade with Convert.ToInt32, so the
				// grade must be a plain integer string on these paths, and a changed grade
				// replaces the score directly.
				int iScore = exam.getMostRecentScoreOnModule( iModuleNumber, intUserID, intCourseID, intSyllabusID, iEventsEventID, userHash, responseBodyArrayList);

				string sReport = "";
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnStrandWasBegin, userHash, responseBodyArrayList) + iScore + GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnStrandWasEnd, userHash, responseBodyArrayList);
				sReport = (string)recordsGradeArrayList[iRecordsNumber];
				int iFinalGrade = System.Convert.ToInt32( sReport);
				if (iFinalGrade != (-1) && iFinalGrade != iScore)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreBegin, userHash, responseBodyArrayList) + iFinalGrade + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreEnd, userHash, responseBodyArrayList);
					iScore = iFinalGrade;
				}
				int iPassScore = exam.getCriterionScoreForModule(iModuleNumber, userHash, responseBodyArrayList);
				if (iPassScore > 0)
				{
					if (iScore >= iPassScore)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedTutorial, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedTutorialEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedTutorial, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedTutorialEnd, userHash, responseBodyArrayList);
					}
				}

				int iRetriesAllowed = GetRetriesAllowedOnModule( iModuleNumber, userHash, responseBodyArrayList);
				if (iRetriesAllowed > 0)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryBegin, userHash, responseBodyArrayList);
					int iTimesTaken = GetTimesThisModuleTaken( iModuleNumber, intCourseID, intSyllabusID, iEventsEventID, intUserID, userHash, responseBodyArrayList);
					sReply = sReply + " " + iTimesTaken;
					if (iTimesTaken != 1)
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryTimePlural, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryTimeWord, userHash, responseBodyArrayList);
					}
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryTimeEnd, userHash, responseBodyArrayList);
					if (iTimesTaken < iRetriesAllowed + 1)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryAllowedBegin, userHash, responseBodyArrayList) + (iRetriesAllowed + 1) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialRetryAllowedEnd, userHash, responseBodyArrayList);
						if (bExceedDeadline)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialDeadlinePassed, userHash, responseBodyArrayList);
						}
						else if (bBeforeStart)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotStartYet, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotStartYetEnd, userHash, responseBodyArrayList);
						}
						else if (bOutsideCountingHours)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTakeNowEnd, userHash, responseBodyArrayList);
						}
						else
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?beginStrand" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCanTakeEnd, userHash, responseBodyArrayList);
						}
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialCannotTryAgain, userHash, responseBodyArrayList);
					}
				}

				// Strands always get the look-back link, regardless of any module setting.
				sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialReviewBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?reviewStrand" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialReviewHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusTutorialReviewEnd, userHash, responseBodyArrayList);
			}
			else if (iEventType == (int)cSerf.ITEM_MODULE_SURVEY)
			{
				int iScore = exam.getMostRecentScoreOnModule( iModuleNumber, intUserID, intCourseID, intSyllabusID, iEventsEventID, userHash, responseBodyArrayList);

				string sReport = "";
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnSurveyWasBegin, userHash, responseBodyArrayList) + iScore + GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnSurveyWasEnd, userHash, responseBodyArrayList);
				sReport = (string)recordsGradeArrayList[iRecordsNumber];
				int iFinalGrade = System.Convert.ToInt32( sReport);
				if (iFinalGrade != (-1) && iFinalGrade != iScore)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreBegin, userHash, responseBodyArrayList) + iFinalGrade + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreEnd, userHash, responseBodyArrayList);
					iScore = iFinalGrade;
				}
				int iPassScore = exam.getCriterionScoreForModule(iModuleNumber, userHash, responseBodyArrayList);
				if (iPassScore > 0)
				{
					if (iScore >= iPassScore)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedSurvey, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedSurveyEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedSurvey, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedSurveyEnd, userHash, responseBodyArrayList);
					}
				}

				int iRetriesAllowed = GetRetriesAllowedOnModule( iModuleNumber, userHash, responseBodyArrayList);
				if (iRetriesAllowed > 0)
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesBegin, userHash, responseBodyArrayList);
					int iTimesTaken = GetTimesThisModuleTaken( iModuleNumber, intCourseID, intSyllabusID, iEventsEventID, intUserID, userHash, responseBodyArrayList);
					sReply = sReply + " " + iTimesTaken;
					if (iTimesTaken != 1)
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesTimePlural, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesTimeWord, userHash, responseBodyArrayList);
					}
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesTimeEnd, userHash, responseBodyArrayList);
					if (iTimesTaken < iRetriesAllowed + 1)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesAllowedBegin, userHash, responseBodyArrayList) + (iRetriesAllowed + 1) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyRetriesAllowedEnd, userHash, responseBodyArrayList);
						if (bExceedDeadline)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyDeadlinePassed, userHash, responseBodyArrayList);
						}
						else if (bBeforeStart)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotStartYet, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotStartYetEnd, userHash, responseBodyArrayList);
						}
						else if (bOutsideCountingHours)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotTakeNowEnd, userHash, responseBodyArrayList);
						}
						else
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanRetakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?takeSurvey" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanRetakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCanRetakeEnd, userHash, responseBodyArrayList);
						}
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyCannotRetake, userHash, responseBodyArrayList);
					}
				}

				sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyReviewBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?reviewSurvey" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyReviewHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusSurveyReviewEnd, userHash, responseBodyArrayList);
			}
			else if (iEventType == (int)cSerf.ITEM_MODULE_DIAGNOSTIC)
			{
				int iScore = exam.getMostRecentScoreOnModule( iModuleNumber, intUserID, intCourseID, intSyllabusID, iEventsEventID, userHash, responseBodyArrayList);

				string sReport = "";
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnAssessWasBegin, userHash, responseBodyArrayList) + iScore + GetTranslatedOrDefaultText(cSerf.TRANS_InspectScoreOnAssessWasEnd, userHash, responseBodyArrayList);
				sReport = (string)recordsGradeArrayList[iRecordsNumber];
				int iFinalGrade = System.Convert.ToInt32( sReport);
				if (iFinalGrade != (-1) && iFinalGrade != iScore)
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreBegin, userHash, responseBodyArrayList) + iFinalGrade + GetTranslatedOrDefaultText(cSerf.TRANS_InspectChangedYourScoreEnd, userHash, responseBodyArrayList);
					iScore = iFinalGrade;
				}
				int iPassScore = exam.getCriterionScoreForModule(iModuleNumber, userHash, responseBodyArrayList);
				if (iPassScore > 0)
				{
					if (iScore >= iPassScore)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedAssess, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPassedAssessEnd, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedAssess, userHash, responseBodyArrayList) + iPassScore + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNotPassedAssessEnd, userHash, responseBodyArrayList);
					}
				}

				int iRetriesAllowed = GetRetriesAllowedOnModule( iModuleNumber, userHash, responseBodyArrayList);
				if (iRetriesAllowed > 0)
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesBegin, userHash, responseBodyArrayList);
					int iTimesTaken = GetTimesThisModuleTaken( iModuleNumber, intCourseID, intSyllabusID, iEventsEventID, intUserID, userHash, responseBodyArrayList);
					sReply = sReply + " " + iTimesTaken;
					if (iTimesTaken != 1)
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesTimePlural, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesTimeWord, userHash, responseBodyArrayList);
					}
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesTimeEnd, userHash, responseBodyArrayList);
					if (iTimesTaken < iRetriesAllowed + 1)
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesAllowedBegin, userHash, responseBodyArrayList) + (iRetriesAllowed + 1) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessRetriesAllowedEnd, userHash, responseBodyArrayList);
						if (bExceedDeadline)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessDeadlinePassed, userHash, responseBodyArrayList);
						}
						else if (bBeforeStart)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotStartYet, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lPostModuleAhead, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotStartYetEnd, userHash, responseBodyArrayList);
						}
						else if (bOutsideCountingHours)
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNow, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleStartDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNowMiddle, userHash, responseBodyArrayList) + DisplayHourMinute(userHash, lModuleEndDate) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTakeNowEnd, userHash, responseBodyArrayList);
						}
						else
						{
							sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?beginDiagnostic" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCanTakeEnd, userHash, responseBodyArrayList);
						}
					}
					else
					{
						sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessCannotTryAgain, userHash, responseBodyArrayList);
					}
				}

				sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessReviewBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?reviewDiagnostic" + cSerf.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sEventHeading + "." + iEventsEventID + "." + intSyllabusID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessReviewHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusAssessReviewEnd, userHash, responseBodyArrayList);
			}
	
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}

		// Retry 1 on the record adds a link back to the event's submit page for the four
		// submission types, using the same command prefixes that inspectAssignments writes.
		if (iRecordsNumber != (-1))
		{
			int iRetries = (int)recordsRetryArrayList[iRecordsNumber];
			if (iRetries == 1)
			{
				if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS || iEventType == (int)cSerf.ITEM_WEBQUERY_READS ||
					iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS || iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
				{
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"","");
					AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, "Retry:", false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"","");
					sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusGradeRetryBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?";
					if (iEventType == (int)cSerf.ITEM_WEBFOLIO_READS)
					{
						sReply = sReply + "SubmitWebfolio";
					}
					else if (iEventType == (int)cSerf.ITEM_WEBQUERY_READS)
					{
						sReply = sReply + "SubmitWebquery";
					}
					else if (iEventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
					{
						sReply = sReply + "SubmitFileAssignment";
					}
					else if (iEventType == (int)cSerf.ITEM_EMBEDDED_ASSIGNMENT)
					{
						sReply = sReply + "SubmitEmbedded";
					}
					sReply = sReply + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusGradeRetryHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusGradeRetryEnd, userHash, responseBodyArrayList);
					AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				}
			}
		}
	
		// Display the current status of the event in Tracking
		int tracking = (int)eventTrackingArrayList[iEventNumber];
		// The tracking notice is shown for events whose tracking value is 1, except URL, query and
		// file events.
		if (tracking == 1 && (iEventType != (int)cSerf.ITEM_WEBFOLIO_READS && iEventType != (int)cSerf.ITEM_WEBQUERY_READS &&
			iEventType != (int)cSerf.ITEM_SUBMIT_FILE_READS))
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectTrackingLabel, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
			sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectTrackingNotice, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
	// Display grading deadline, if any.
		int deadline = (int)eventDeadlineArrayList[iEventNumber];
		// The module-property window is fetched again here, whether or not the event is a module.
		// Index 1 holds a deadline or -1.
		aheadDateWindowArrayList = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(iEventsEventID, intUserID, intCourseID, intSyllabusID, userHash, responseBodyArrayList);
		lDeadlineDateWithExtension = (long)aheadDateWindowArrayList[1];

		// A deadline row appears when the event has deadline days or the window gives a deadline.
		// A window deadline replaces the days sentence with the exact date.
		if (deadline > 0 || lDeadlineDateWithExtension != (-1))
		{
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectDeadlineLabel, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
			sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDeadlineBegin, userHash, responseBodyArrayList) + deadline;
			if (deadline > 1)
			{
				sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDeadlineDayPlural, userHash, responseBodyArrayList);
			}
			else
			{
				sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDeadlineDayWord, userHash, responseBodyArrayList);
			}
			sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDeadlineEnd, userHash, responseBodyArrayList);
			long localTimeSideEffectFreeForSchedulingComputation = syllabus.getDateEventIsScheduled(iEventsEventID, intSyllabusID, intCalendarID, userHash, responseBodyArrayList);
			if (lDeadlineDateWithExtension != (-1))
			{
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDeadlineBegin, userHash, responseBodyArrayList) + SerfDateString(true, userHash, lDeadlineDateWithExtension, false, true, true, false, false) + ".";
			}
			else
			{
				if (localTimeSideEffectFreeForSchedulingComputation == (-1))
				{
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusNoDueDate, userHash, responseBodyArrayList);
				}
				else
				{
					// The due date is the scheduled time, shifted by the time zone's hours and
					// minutes, plus deadline + 1 days, less one minute. With 2 deadline days, 3 ×
					// 86400000 − 60000 ms is added, which ends at 23:59 two days after the
					// scheduled day when the shifted time is midnight.
					lDateToday = localTimeSideEffectFreeForSchedulingComputation;
					if (iModuleTimeZoneHourShifter != 0)
					{
						iUserTimeZoneHourShiftValue = timeZoneInstance.getHourValueShifter();
						iUserTimeZoneMinuteShiftValue = timeZoneInstance.getMinuteValueShifter();
					}
					if (iUserTimeZoneHourShiftValue != 0)
					{
						lDateToday += iUserTimeZoneHourShiftValue * 3600000;
					}
					if (iUserTimeZoneMinuteShiftValue != 0)
					{
						lDateToday += iUserTimeZoneMinuteShiftValue * 60000;
					}
					JavaDate jd = new JavaDate(lDateToday);
					int iYear = jd.getYear();
					int iMonth = jd.getMonth();
					int iDate = jd.getDate();
					long lDeadlineKnob = lDateToday + (deadline + 1L) * 86400000L - 60000L;
					JavaDate jdTo = new JavaDate(lDeadlineKnob);
					iYear = jdTo.getYear();
					iMonth = jdTo.getMonth();
					iDate = jdTo.getDate();
					long lDeadlineThisAssignment = jdTo.getTime();
					sReply = sReply + " " + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDueDateThereforeBegin, userHash, responseBodyArrayList) + SerfDateString(false, userHash, lDeadlineThisAssignment, false, true, true, false, false) + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusDueDateThereforeEnd, userHash, responseBodyArrayList);
				}
			}
			AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}

		// if this is a huge testbank where we decided not to uniformly weight it against all the other events offering
		// grading, don't bother displaying any degree of weighting
		bool bSuppressDisplayOfWeightMessageFromTimesModuleScoresCount = false;
		// Only exams are checked for the scoring mode that hides the weight row.
		if (iEventType == (int)cSerf.ITEM_MODULE_PARENT)
		{
			int scoreTimesCountWithinThisModule = GetSectionScoring( iModuleNumber, 2, userHash, responseBodyArrayList);
			if (scoreTimesCountWithinThisModule == 4)
			{
				bSuppressDisplayOfWeightMessageFromTimesModuleScoresCount = true;
			}
		}
		if (! bSuppressDisplayOfWeightMessageFromTimesModuleScoresCount)
		{
			// A positive weight is shown with its share of the total. The share is the weight over
			// sumWeightsInArrayList of all event weights and types: weight 5 of a total of 40
			// gives 12.5 before RoundFloatToNearestDecimal.
			int iWeight = (int)eventWeightArrayList[iEventNumber];
			if (iWeight > 0)
			{
				bool bIsPractice = false;
				if (iEventType == (int)cSerf.ITEM_MODULE_PARENT || iEventType == (int)cSerf.ITEM_MODULE_STRAND)
				{
					// For exams and strands, a mode of 1 sets bIsPractice, and the weight text is
					// then replaced by a does-not-count message.
					int mode = GetModeOfModule(iModuleNumber, userHash, responseBodyArrayList);
					if (mode == 1)
					{
						bIsPractice = true;
					}
				}
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectWeightLabel, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusCountsBegin, userHash, responseBodyArrayList) + iWeight;
				if (iWeight != 1)
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPointPlural, userHash, responseBodyArrayList);
				}
				else
				{
					sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPointWord, userHash, responseBodyArrayList);
				}
				int iTotalCourseWeight = sumWeightsInArrayList( eventWeightArrayList, eventTypeArrayList);
				float floatWholeThing = (float)iWeight;
				float floatTotal = (float)iTotalCourseWeight;
				float fPercentage = floatWholeThing / floatTotal;
				fPercentage *= 100;
				string sPercentage = RoundFloatToNearestDecimal( fPercentage);
				sReply = sReply + " (" + sPercentage + "%)";
				sReply = sReply + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusCountsEnd, userHash, responseBodyArrayList);
				if (bIsPractice)
				{
					if (iEventType == (int)cSerf.ITEM_MODULE_PARENT)
					{
						sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectPracticeExamDoesNotCount, userHash, responseBodyArrayList);
					}
					else if (iEventType == (int)cSerf.ITEM_MODULE_STRAND)
					{
						sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectPracticeStrandDoesNotCount, userHash, responseBodyArrayList);
					}
					else
					{
						sReply = GetTranslatedOrDefaultText(cSerf.TRANS_InspectPracticeModuleDoesNotCount, userHash, responseBodyArrayList);
					}
				}
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
			}
			else if (iWeight == 0)
			{
				// A zero weight adds the practice-question note only for item types. The range
				// test covers every type constant whose value lies between ITEM_TRUE_FALSE and
				// ITEM_SLIDER_SCALE, plus image maps and external items.
				if ((iEventType >= (int)cSerf.ITEM_TRUE_FALSE && iEventType <= (int)cSerf.ITEM_SLIDER_SCALE) || iEventType == (int)cSerf.ITEM_IMAGEMAP
					|| iEventType == (int)cSerf.ITEM_EXTERNAL_ITEM)
				{
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
					sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectWeightLabel, userHash, responseBodyArrayList);
					AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
					sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusPracticeQuestion, userHash, responseBodyArrayList);
					AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				}
			}
		}
	
		// The gallery row needs a gallery value above 0 for the event and links to the Gallery
		// command with the event ID appended.
		if (eventGalleryArrayList != null)
		{
			int gallery = (int)eventGalleryArrayList[iEventNumber];
			if (gallery > 0)
			{
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_1",responseBodyArrayList, 0, 0,"",""); 
				sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_InspectGalleryLabel, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);

				BeginHtmlTableCellWithStyleClass("inspect_assignments_records_column_2",responseBodyArrayList, 0, 0,"",""); 
				sReply = GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusHasGalleryBegin, userHash, responseBodyArrayList) + "<a href=\"" + sIPAddress + "/Default.aspx?Gallery" + iEventsEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusHasGalleryHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SyllabusHasGalleryEnd, userHash, responseBodyArrayList);
				AppendHtmlText( "", cSerf.COL2TEXTCOLOR, userHash, sReply, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
			}
		}
		ConcludeHtmlTable(responseBodyArrayList, true);
	}//end of displayDateGradeRetryTrackingWeightDeadlineCells( )
	/// <summary>
	/// Returns the Answer of the user's newest row for the event, trimmed, or "" when there is no
	/// row or the reader is null. Rows come in length-then-text order of DateTime, so the last row
	/// read, which the loop keeps, is the newest. A non-numeric event ID is looked up as 0.
	/// </summary>
	public string getPreviousAnswerIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string answer = "";
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select Answer from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
					answer = (string)sqlDataReader["Answer"];
					if (answer != null)
					{
						answer = answer.Trim();
					}
					else
					{
						answer = "";
					}
			}
			sqlDataReader.Close();
		}
		return answer;
	}
	/// <summary>
	/// Same ordering as getPreviousAnswerIfAny. Returns the newest FormatAns as a string such as
	/// "2", or "" when there is no row, which the forms read as no stored choice and replace with
	/// the user's default.
	/// </summary>
	public string getPreviousFormattingAnsIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string answer = "";
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select FormatAns from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
				answer = "" + ((short)sqlDataReader["FormatAns"]);
			}
			sqlDataReader.Close();
		}
		return answer;
	}
	/// <summary>
	/// Same pattern for FormatFdbk, the format flag applied to instructor feedback. The result is
	/// "" when there is no row.
	/// </summary>
	public string getPreviousFormattingFdbkIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string answer = "";
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select FormatFdbk from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
				answer = "" + ((short)sqlDataReader["FormatFdbk"]);
			}
			sqlDataReader.Close();
		}
		return answer;
	}
	/// <summary>
	/// Same pattern for Feedback: the newest row's text, trimmed, or "" when there is no row or the
	/// column is null.
	/// </summary>
	public string getPreviousCommentIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string answer = "";
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select Feedback from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
					answer = (string)sqlDataReader["Feedback"];
					if (answer != null)
					{
						answer = answer.Trim();
					}
					else
					{
						answer = "";
					}
			}
			sqlDataReader.Close();
		}
		return answer;
	}
	/// <summary>
	/// Returns the newest row's Retry as an int, or 0 when there is no row, which matches the value
	/// of a Retry column that is not set.
	/// </summary>
	public int getPreviousRetryIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int answer = 0;
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select Retry from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
				answer = (short)sqlDataReader["Retry"];
			}
			sqlDataReader.Close();
		}
		return answer;
	}
	/// <summary>
	/// Returns the newest row's DateTime text converted to a long, or -1 when there is no row or
	/// the text is blank. A non-numeric stamp makes Convert.ToInt64 throw.
	/// </summary>
	public long getPreviousSubmissionTimeIfAny(int intCourseID, int intSyllabusID, string sEventID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string response = "";
		long answer = -1;
		int iEventID = 0;
		int.TryParse(sEventID, out iEventID);
		string sql = "Select DateTime from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
					response = (string)sqlDataReader["DateTime"];
					if (response != null)
					{
						response = response.Trim();
					}
					else
					{
						response = "";
					}
			}
			sqlDataReader.Close();
		}
		if (response != null && response.CompareTo("") != 0)
		{
			answer = System.Convert.ToInt64( response);
		}
		return answer;
	}
	/// <summary>
	/// Fetches the URL through ImportExport.getFileFromSocketIntoArrayList and returns its success
	/// flag. The fetched lines are discarded straight away, so only reachability affects the
	/// result.
	/// </summary>
	public bool doesUrlExist(string sUrlToTest, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		ArrayList arrayOfLines = new ArrayList();
		ImportExport importExport = new ImportExport();
		bool answer = importExport.getFileFromSocketIntoArrayList(true, 
			sUrlToTest, arrayOfLines, userHash, responseBodyArrayList);
		arrayOfLines.Clear();
		return answer;
	}
	/// <summary>
	/// Shows the stored submissions for one event to students of the same syllabus, newest first.
	/// The command after its first 7 characters, the length of the Gallery prefix in the gallery
	/// link, is the event ID. The gallery setting decides whether names become numbered anonymous
	/// labels and whether grades and instructor feedback are shown.
	/// </summary>
	public void displayGalleryForSyllabusEvent(Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string sCommand = (string)userHash["Command"];
		string sEventID = "" + sCommand.Substring(7);
		string sMsg = "";
		// A setting of -1 means the lookup failed and 0 means the gallery is off. Both stop with a
		// message before any submission is read.
		int iGalleryVisibilityMode = GetGallerySettingOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
		if (iGalleryVisibilityMode == -1)
		{
			AppendHtmlTotalFeedbackMessage( "Gallery Display Problem", "Could not retrieve gallery setting for the EventID.", "Please report this problem to your Serf system staff.", "Meantime, please scroll down and choose a different option.", "", userHash, responseBodyArrayList);
			return;
		}
		else if (iGalleryVisibilityMode == 0)
		{
			AppendHtmlTotalFeedbackMessage( "Gallery Not Available", "The gallery has not been enabled for this event.", "Please report this problem to your instructor.", "Meantime, please scroll down and choose a different option.", "", userHash, responseBodyArrayList);
			return;
		}
		// The event must belong to the syllabus the user is connected to. A different syllabus ID
		// stops with the access-denied message.
		int iLocalSyllabusID = GetSyllabusIDofSyllabusEvent(sEventID, userHash, responseBodyArrayList);
		int iSyllabusConnection = (int)userHash["Syllabus"];
		if (iSyllabusConnection != iLocalSyllabusID)
		{
			AppendHtmlTotalFeedbackMessage( "Gallery Access Denied", "You may not enter the gallery for this event", "because you're not logged on to the course", "in which this event occurs.  Please scroll down", "and select another option.", userHash, responseBodyArrayList);
			return;
		}
		ArrayList recordsCourseIDArrayList = new ArrayList();
		ArrayList recordsUserIDArrayList = new ArrayList();
		ArrayList recordsSyllabusIDArrayList = new ArrayList();
		ArrayList recordsDateTimeArrayList = new ArrayList();
		ArrayList recordsGradeArrayList = new ArrayList();
		ArrayList recordsTrackingArrayList = new ArrayList();
		ArrayList recordsFormatAnsArrayList = new ArrayList();
		ArrayList recordsFormatFdbkArrayList = new ArrayList();
		ArrayList recordsRetryArrayList = new ArrayList();
		ArrayList recordsAnswerArrayList = new ArrayList();
		ArrayList recordsFdbkArrayList = new ArrayList();
	
		int iCourseID = -1;
		int iUserID = -1;
		int iSyllabusID = -1;
		string sDateTime = "";
		long lSpecTime = -1;
		string sGrade = "";
		int iTracking = -1;
		int iFormatAns = -1;
		int iFormatFdbk = -1;
		int iRetry = -1;
		string sAnswer = "";
		string sFdbk = "";

		// need to sort by length first, since it's a text field, else sorts alphatically on
		// its first character.
		int iEventIDForQuery = 0;
		int.TryParse(sEventID, out iEventIDForQuery);
		// All users' rows for the event are loaded, not just this student's, in the same
		// length-then-text DateTime order as the single-user lookups.
		string sql = "Select * from Records where EventID = " + iEventIDForQuery + " order by datalength(DateTime), DateTime";
		SqlDataReader sqlDataReader = SubmitSqlExecuteReader( sql, true, userHash);
		if (sqlDataReader != null)
		{
			while (sqlDataReader.Read())
			{
				iCourseID = (int)sqlDataReader["CourseID"];
				iUserID = (int)sqlDataReader["UserID"];
				iSyllabusID = (int)sqlDataReader["SyllabusID"];
			
				// The DateTime text is trimmed and converted to a long, so each row must hold a
				// numeric stamp.
				sDateTime = (string)sqlDataReader["DateTime"];
				if (sDateTime != null)
				{
					sDateTime = sDateTime.Trim();
				}
				else
				{
					sDateTime = "";
				}
				lSpecTime = System.Convert.ToInt64( sDateTime);
			
				sGrade = (string)sqlDataReader["Grade"];
				if (sGrade != null)
				{
					sGrade = sGrade.Trim();
				}
				else
				{
					sGrade = "";
				}
				// A NULL Tracking value is detected by the runtime type name and stored as -1. The
				// other short columns are cast directly.
				if (sqlDataReader["Tracking"].GetType().ToString().Equals("System.DBNull"))
				{
					iTracking = -1;
				}
				else
				{
					iTracking = (short)sqlDataReader["Tracking"];
				}
				iFormatAns = (short)sqlDataReader["FormatAns"];
				iFormatFdbk = (short)sqlDataReader["FormatFdbk"];
				iRetry = (short)sqlDataReader["Retry"];
				sAnswer = (string)sqlDataReader["Answer"];
				if (sAnswer != null)
				{
					sAnswer = sAnswer.Trim();
				}
				else
				{
					sAnswer = "";
				}
				sFdbk = (string)sqlDataReader["Feedback"];
				if (sFdbk != null)
				{
					sFdbk = sFdbk.Trim();
				}
				else
				{
					sFdbk = "";
				}

				recordsCourseIDArrayList.Add(iCourseID);
				recordsUserIDArrayList.Add(iUserID);
				recordsSyllabusIDArrayList.Add(iSyllabusID);
				recordsDateTimeArrayList.Add(lSpecTime);
				recordsGradeArrayList.Add(sGrade);
				recordsTrackingArrayList.Add(iTracking);
				recordsFormatAnsArrayList.Add(iFormatAns);
				recordsFormatFdbkArrayList.Add(iFormatFdbk);
				recordsRetryArrayList.Add(iRetry);
				recordsAnswerArrayList.Add(sAnswer);
				recordsFdbkArrayList.Add(sFdbk);
			}
		
			sqlDataReader.Close();
		}
		else
		{
			// A null reader ends the method without output, not even the options block.
			return;
		}

		string ColBorder = (string)userHash["ColBorder"];
		int iColBorder = 0;
		if (ColBorder != null && ColBorder.CompareTo("") != 0)
		{
			iColBorder = System.Convert.ToInt32( ColBorder);
		}
		string ColCellSpacing = (string)userHash["ColCellSpacing"];
		int iColCellSpacing = 0;
		if (ColCellSpacing != null && ColCellSpacing.CompareTo("") != 0)
		{
			iColCellSpacing = System.Convert.ToInt32( ColCellSpacing);
		}
		string ColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
		if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
		{
			iColCellPadding = System.Convert.ToInt32( ColCellPadding);
		}
		string ColTable2BGColor = (string)userHash["FillColor2"];
		int eventType = GetTypeOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
	
		sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryTitle, userHash, responseBodyArrayList);
		AppendHtmlHeading( sMsg, true, false, 2, userHash, responseBodyArrayList);
		string sHeading = GetHeadingOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
		AppendHtmlHeading( ConvertHtmlHexCodesToChars(sHeading, false), true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
		if (recordsUserIDArrayList.Count == 0)
		{
			BeginHtmlGenericFieldFrame(true, "600", 7, userHash, responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryNothingYet, userHash, responseBodyArrayList);
			AppendHtmlText("", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?EventID" + sEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusEnd, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
		}
		else
		{
			int iSubmissionCounterPlusOneForAnonymous = 0;
			// The loop walks from the last row back to the first, so the newest submission is
			// shown first.
			for (int i = recordsUserIDArrayList.Count - 1; i >= 0; i--)
			{
				iCourseID = (int)recordsCourseIDArrayList[i];
				iUserID = (int)recordsUserIDArrayList[i];
				iSyllabusID = (int)recordsSyllabusIDArrayList[i];
				lSpecTime = (long)recordsDateTimeArrayList[i];
				sGrade = (string)recordsGradeArrayList[i];
				iFormatAns = (int)recordsFormatAnsArrayList[i];
				iFormatFdbk = (int)recordsFormatFdbkArrayList[i];
				iRetry = (int)recordsRetryArrayList[i];
				sAnswer = (string)recordsAnswerArrayList[i];
				sFdbk = (string)recordsFdbkArrayList[i];
			
				string sName = GetUserNameToDisplay(iUserID + "", userHash, responseBodyArrayList);
				// Rows whose display name trims to a lone comma are left out of the gallery
				// entirely, and they do not advance the anonymous counter.
				if (! sName.Trim().Equals( ","))
				{

					BeginHtmlSizedTable(true, 1, 0, 7, 0, "590", "ffffff", "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
					iSubmissionCounterPlusOneForAnonymous++;
					// Settings at or above GALLERIED_ANONYMOUS_SUBMITS replace the name with the
					// translated anonymous label and a number from the counter.
					if (iGalleryVisibilityMode >= cSerf.GALLERIED_ANONYMOUS_SUBMITS)
					{
						sName = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryAnonymous, userHash, responseBodyArrayList) + (iSubmissionCounterPlusOneForAnonymous + 1);
					}
				
					string sTime = SerfDateString(true, userHash, lSpecTime, false, true, true, false, false);
					if (sGrade == null || sGrade.Trim().Length == 0)
					{
						sGrade = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryNoGradeYet, userHash, responseBodyArrayList);
					}
				
					// Each answer is expanded when it is a long-string key, split at
					// ~~Commentary~~, and decoded. The commentary is formatted by the row's
					// FormatAns value (1 for plain text, 2 for pre-wrapped at 68 columns).
					if (sAnswer.StartsWith(cSerf.FILEPROBEHEADER))
					{
						sAnswer = GetSegmentsFromLongStringIntoString(sAnswer.Substring(8), false, userHash, responseBodyArrayList);
					}
					string sCommentary = "";
					int iCommentaryStart = sAnswer.IndexOf( "~~Commentary~~");
					if (iCommentaryStart != -1)
					{
						sCommentary = sAnswer.Substring( iCommentaryStart + 14);
						sAnswer = "" + sAnswer.Substring( 0, iCommentaryStart);
					}
					sAnswer = ConvertHtmlHexCodesToChars(sAnswer, false);
					if (sCommentary.Length > 0)
					{
						sCommentary = ConvertHtmlHexCodesToChars(sCommentary, false);
						if (iFormatAns == 1)
						{
							sCommentary = FormatAsciiForHtmlAppearance(sCommentary, true, true);
						}
						else if (iFormatAns == 2)
						{
							sCommentary = ReformatStringSoLongestLineIsLimitedInLength(68, sCommentary, false, userHash, responseBodyArrayList);
							sCommentary = "<pre>" + sCommentary + "</pre>";
						}
					}
					// Query answers are formatted as a whole by the same FormatAns rule as the
					// commentary.
					if (eventType == (int)cSerf.ITEM_WEBQUERY_READS && sAnswer.Length > 0)
					{
						sAnswer = ConvertHtmlHexCodesToChars(sAnswer, false);
						if (iFormatAns == 1)
						{
							sAnswer = FormatAsciiForHtmlAppearance(sAnswer, true, true);
						}
						else if (iFormatAns == 2)
						{
							sAnswer = ReformatStringSoLongestLineIsLimitedInLength(68, sAnswer, false, userHash, responseBodyArrayList);
							sAnswer = "<pre>" + sAnswer + "</pre>";
						}
					}

					// For file events the name before the first ~~~ becomes a link to
					// GetSubmittedFile, with course, syllabus, user and event joined by dots and
					// the original file extension last, opening in a new window.
					if (eventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
					{
						int iNameEnd = sAnswer.IndexOf("~~~");
						if (iNameEnd != -1)
						{
							sAnswer = "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?GetSubmittedFile" + iCourseID + "." + iSyllabusID + "." + iUserID + "." + sEventID + "." + GetOriginalFilenameExtensionForEvent(iUserID + "", iCourseID + "", iSyllabusID + "", sEventID, userHash, responseBodyArrayList) + "\" target=\"_blank\">" + sAnswer.Substring( 0, iNameEnd) + "</a>";
						}
					}
									
					// Feedback is expanded when it is a key, decoded from hex codes, and formatted
					// by the row's FormatFdbk value.
					if (sFdbk.StartsWith(cSerf.FILEPROBEHEADER))
					{
						sFdbk = GetSegmentsFromLongStringIntoString(sFdbk.Substring(8), false, userHash, responseBodyArrayList);
					}
					sFdbk = ConvertHtmlHexCodesToChars(sFdbk, false);
					if (sFdbk.Length > 0)
					{
						sFdbk = ConvertHtmlHexCodesToChars(sFdbk, false);
						if (iFormatFdbk == 1)
						{
							sFdbk = FormatAsciiForHtmlAppearance(sFdbk, true, true);
						}
						else if (iFormatFdbk == 2)
						{
							sFdbk = ReformatStringSoLongestLineIsLimitedInLength(68, sFdbk, false, userHash, responseBodyArrayList);
							sFdbk = "<pre>" + sFdbk + "</pre>";
						}
					}
					// Each submission starts with a 600-wide header row holding the name on the
					// left and the submission time on the right.
					BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, "600", "dddddd", "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
					AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sName, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

					BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
					AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sTime, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

					// URL answers starting with http become links that open in a new window. Any
					// other URL answer is printed as text.
					if (eventType == (int)cSerf.ITEM_WEBFOLIO_READS)
					{
						if (sAnswer.StartsWith("http"))
						{
							sMsg = "<a href=\"" + sAnswer + "\" target=\"_blank\">" + sAnswer + "</a>";
						}
						else
						{
							sMsg = sAnswer;
						}
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
					}
				
					else if (eventType == (int)cSerf.ITEM_WEBQUERY_READS)
					{
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sAnswer, false, responseBodyArrayList);
					}

					else if (eventType == (int)cSerf.ITEM_SUBMIT_FILE_READS)
					{
						sMsg = "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?GetSubmittedFile" + iCourseID + "." + iSyllabusID + "." + iUserID + "." + sEventID + "." + GetOriginalFilenameExtensionForEvent(iUserID + "", iCourseID + "", iSyllabusID + "", sEventID, userHash, responseBodyArrayList) + "\" target=\"_blank\">" + sAnswer + "</a>";
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
					}
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				
					// bStarted opens the inner detail table only when the first row needs it, and
					// closes it once at the end. A submission with no commentary, visible grade or
					// visible feedback therefore gets no empty table.
					bool bStarted = false;
					if (sCommentary.Length > 0)
					{
						if (! bStarted)
						{
							BeginHtmlSizedTable(true, 1, 0, 2, 0, "\"100%\"", "", "", responseBodyArrayList);
							bStarted = true;
						}
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"15%\"", ColTable2BGColor);
						sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryStudentCommentary, userHash, responseBodyArrayList);
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", ColTable2BGColor);
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sCommentary, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
					}				
					// Grades appear only under the four settings that include grades, named or
					// anonymous. A blank grade was already replaced by the no-grade-yet text.
					if (iGalleryVisibilityMode == cSerf.GALLERIED_NAMED_SUBMITS_GRADES || iGalleryVisibilityMode == cSerf.GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS || iGalleryVisibilityMode == cSerf.GALLERIED_ANONYMOUS_SUBMITS_GRADES || iGalleryVisibilityMode == cSerf.GALLERIED_ANONYMOUS_SUBMITS_GRADES_FEEDBACKS)
					{
						if (! bStarted)
						{
							BeginHtmlSizedTable(true, 1, 0, 2, 0, "\"100%\"", "", "", responseBodyArrayList);
							bStarted = true;
						}
						BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"15%\"", ColTable2BGColor);
						sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryGradeLabel, userHash, responseBodyArrayList);
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", ColTable2BGColor);
						AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sGrade, false, responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
						ConcludeHtmlTableRow(responseBodyArrayList);
					}
					// Feedback appears only when it is non-empty and the setting is one of the
					// four that include feedback.
					if (sFdbk.Length > 0)
					{
						if (iGalleryVisibilityMode == cSerf.GALLERIED_NAMED_SUBMITS_FEEDBACKS || iGalleryVisibilityMode == cSerf.GALLERIED_NAMED_SUBMITS_GRADES_FEEDBACKS || iGalleryVisibilityMode == cSerf.GALLERIED_ANONYMOUS_SUBMITS_FEEDBACKS || iGalleryVisibilityMode == cSerf.GALLERIED_ANONYMOUS_SUBMITS_GRADES_FEEDBACKS)
						{
							if (! bStarted)
							{
								BeginHtmlSizedTable(true, 1, 0, 2, 0, "\"100%\"", "", "", responseBodyArrayList);
								bStarted = true;
							}
							BeginHtmlTableRow(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"15%\"", ColTable2BGColor);
							sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_GalleryInstructorFeed, userHash, responseBodyArrayList);
							AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, false, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", ColTable2BGColor);
							AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sFdbk, false, responseBodyArrayList);
							ConcludeHtmlTableCell(responseBodyArrayList);
							ConcludeHtmlTableRow(responseBodyArrayList);
						}
					}				
					if (bStarted)
					{
						ConcludeHtmlTable(responseBodyArrayList, true);
					}
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
					AppendHtmlBreak(responseBodyArrayList);
				}
			}
			// After the last submission, a link back to the syllabus at this event is appended,
			// the same link shown when the gallery is empty.
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			sMsg = GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusBegin, userHash, responseBodyArrayList) + "<a href=\"" + cSerf.sMyIPAddress + "/Default.aspx?EventID" + sEventID + "\">" + GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusHyper, userHash, responseBodyArrayList) + "</a>" + GetTranslatedOrDefaultText(cSerf.TRANS_SystemReturnToSyllabusEnd, userHash, responseBodyArrayList);
			AppendHtmlText( "", cSerf.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);
		}
		AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, cSerf.bCenteringDueToSidebar, responseBodyArrayList);
	}//end of displayGalleryForSyllabusEvent
}//end of class Students
}
