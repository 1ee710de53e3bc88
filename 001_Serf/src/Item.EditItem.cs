/*
 * Builds the authoring page for one item by appending HTML fragments to responseBodyArrayList. It
 * reads the user ID, the command value, table layout numbers and icon paths from userHash.
 * editItem first resolves the event, item and syllabus identifiers and checks edit rights. It then
 * looks up the item's category, its stored weight and time limit, and whether other users already
 * have results for it. After that it emits headings, a form posting to ChangeItemEventParms whose
 * fields depend on whether the item is reached through a pool, a syllabus event or neither, a
 * block per stored element, footer controls, a preview and navigation links, and every Begin call
 * is matched by a Conclude call in reverse order.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Xsl;
using System.Net.Mail;
using System.Diagnostics;

namespace Serf
{
	public partial class Item : Utility
	{// This nicely broken out, self-documented Utility subclass, in a world class
	// programming system, would be the scaffold upon which item definition is done graphically,
	// with a drag-and-drop interface and visual feedback. In the meantime, a URL interface is used.
	//

		/////////////////////////////////////////////////////////////////////////
		public void editItem ( String sEventID, String sItemID, String sElementPosition,
			String sReturnToSyllabusID, String sReturnToPoolID, String sReturnToPoolPosition,
			String sReturnToModuleID, String sReturnToPosition, Hashtable userHash,
			ArrayList responseBodyArrayList )
		{
			// 1) parse parameters
			int userID				= (int)userHash["ID"];
			// userHash must hold a boxed int under ID and the request's command string under
			// Command; a missing ID entry, or one of another type, makes the cast throw. The
			// command string is parsed just below when no event ID is passed in. It is also
			// reused, HTML-encoded, in the jump and preview links so that they reload this same
			// page.
			String sCommandValue	= (String)userHash["Command"];
			//
			if ( sEventID == null ) {
				// When no event ID is given, all three identifiers come from the command value:
				// its first nine characters are skipped and the rest is split at its first two
				// dots. For a nine-character prefix followed by 12.34.56, the first dot is at
				// index 11, so the event ID is 12; the next dot is at 14, so the item ID is 34;
				// and the remainder, 56, becomes the syllabus ID. With fewer than two dots, or a
				// first dot inside the prefix, Substring throws ArgumentOutOfRangeException.
				int iDotPosition = sCommandValue.IndexOf (".");
				sEventID = sCommandValue.Substring ( 9, iDotPosition - 9 );
				int j = sCommandValue.IndexOf( ".", iDotPosition + 1 );  // find next position
				sItemID = sCommandValue.Substring( iDotPosition + 1, j - (iDotPosition + 1) );
				sReturnToSyllabusID = sCommandValue.Substring ( j + 1 );
			}
			// Convert.ToInt32 turns a null item ID into 0 and throws FormatException for an empty,
			// blank or non-numeric one. Of the missing forms, therefore, only a null item ID can
			// reach the logging check placed before the element list.
			int iItemID = System.Convert.ToInt32 ( sItemID );
			//
			int j3 = -1;
			int iErrorPosition = 0;
			// iErrorPosition becomes the pool position less one, but it is not lowered below 1
			// once the position is above zero: 3 gives 2, 2 gives 1, 1 stays 1 and 0 stays 0. It
			// is 0 when no pool position is given, and that 0 is what selects the syllabus-style
			// delete link further down. sReturnToPoolPosition must not be null, because Trim is
			// called on it.
			if ( sReturnToPoolPosition.Trim().CompareTo ("") != 0 ) {
				iErrorPosition = System.Convert.ToInt32( sReturnToPoolPosition );
				if ( iErrorPosition > 1) iErrorPosition--;
			}
			//
			String sMessage = null;
			// sIconSource stays null and sIconAlt stays empty unless one branch of the category
			// chain below matches; the element loop turns a null icon path into an empty one.
			String sIconSource = null;
			String sIconAlt = "";
			//
			bool bRecordsExist = false;
			// bOn serves as the checked or selected flag for every radio button and dropdown
			// option on the page, and each use resets it to false before testing the stored value.
			bool bOn = false;
			//
			String sSerfWebURL	= c.sSerfWebDirectoryURL;  // e.g., http://localhost
			//
			Syllabus syllabus = new Syllabus ();
			// The edit-rights check runs before this method appends anything of its own; when the
			// check fails, the method returns and none of the page below is built.
			if ( ! ( syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList ) ) ) {
				return;  // sorry, Charlie.
			}
			//
			// check border
			String sBorder = (String)userHash["ColBorder"];
			int iBorder = 0;
			// Border, cell spacing and cell padding default to 0 when their key is missing or
			// empty, and a non-numeric value makes Convert.ToInt32 throw FormatException. The
			// border and padding shape the footer table, and the padding also narrows its inner
			// width.
			if ( ( sBorder != null ) && ( sBorder.CompareTo ("" ) != 0 ) ) {
				iBorder = System.Convert.ToInt32 ( sBorder );
			}
			// check cellspacing
			String sCellSpacing = (String)userHash["ColCellSpacing"];
			int iCellSpacing = 0;
			if ( ( sCellSpacing != null ) && ( sCellSpacing.CompareTo ("" ) != 0 ) ) {
				iCellSpacing = System.Convert.ToInt32 ( sCellSpacing );
			}
			// check cellpadding
			String sCellPadding = (String)userHash["ColCellPadding"];
			int iCellPadding = 0;
			if ( ( sCellPadding != null ) && ( sCellPadding.CompareTo ("" ) != 0 ) ) {
				iCellPadding = System.Convert.ToInt32 ( sCellPadding );
			}
			//
			// check colors
			String sCol2Color = (String)userHash["FillColor2"];
			String sCol1TextColor = (String)userHash["Col1TextColor"];
			String sCol2TextColor = (String)userHash["Col2TextColor"];
			//
			// set icons for each column
			String sTracking = (String)userHash["TrackingIcon"];
			String sWeight = (String)userHash["WeightIcon"];
			String sDeadline = (String)userHash["DeadlineIcon"];
			String sTrueFalse = (String)userHash["TrueFalseIcon"];
			String sMultipleChoice = (String)userHash["MultipleChoiceIcon"];
			String sFillIn = (String)userHash["FillInIcon"];
			String sShortAnswer = (String)userHash["ShortAnswerIcon"];
			String sSlider = (String)userHash["SliderIcon"];
			String sImageMap = (String)userHash["ImageMapIcon"];
			String sControlPanel = (String)userHash["ControlPanelIcon"];
			String sMenuBar = (String)userHash["MenuBarIcon"];
			String sBanner = (String)userHash["BannerIcon"];
			String sTrailer = (String)userHash["TrailerIcon"];
			String sLeftSidebarIcon = (String)userHash["LeftSidebarIcon"];
			String sRightSidebarIcon = (String)userHash["RightSidebarIcon"];
			String sExpository = (String)userHash["ExpositoryIcon"];
			String sExam = (String)userHash["ExamIcon"];
			String sStrand = (String)userHash["StrandIcon"];
			String sShuffle = (String)userHash["ShuffleIcon"];
			String sSurvey = (String)userHash["SurveyIcon"];
			String sDiagnostic = (String)userHash["DiagnosticIcon"];
			String sCustomTable = (String) userHash["CustomTableIcon"];
			String sExternallyScoredObject = (String)userHash["ExternallyScoredObjectIcon"];
			String sUngradedExternalProcess = (String)userHash["UngradedExternalProcessIcon"];
			String sTicketOfficeIcon = (String)userHash["TicketOfficeIcon"];
			String sDatabaseViewerIcon = (String)userHash["DatabaseViewerIcon"];
			String sSearchFormIcon = (String)userHash["SearchFormIcon"];
			String sLogonFormIcon = (String)userHash["LogonFormIcon"];
			String sLogoutFormIcon = (String)userHash["LogonFormIcon"];
			//
			//
			int iWidth = 600;
			String sWidth = null;
			int iChildSyllabusPosition = 0;
			// A null syllabus ID converts to 0 here, while an empty or non-numeric one throws
			// FormatException; the event ID, parsed or passed in, follows the same rule.
			int iReturnToSyllabusID = System.Convert.ToInt32 ( sReturnToSyllabusID );
			int iEventID = System.Convert.ToInt32 ( sEventID );
			//
			// request values as they appear inside HTML attributes
			String sCommandValueAttr = HttpUtility.HtmlEncode ( sCommandValue );
			String sEventIDAttr = HttpUtility.HtmlEncode ( sEventID );
			String sReturnToSyllabusIDAttr = HttpUtility.HtmlEncode ( sReturnToSyllabusID );
			String sReturnToPoolIDAttr = HttpUtility.HtmlEncode ( sReturnToPoolID );
			String sReturnToModuleIDAttr = HttpUtility.HtmlEncode ( sReturnToModuleID );
			String sReturnToPositionAttr = HttpUtility.HtmlEncode ( sReturnToPosition );
			//
			iChildSyllabusPosition = WhatSyllabusPositionIsThisEventID ( iReturnToSyllabusID, iEventID, userHash, responseBodyArrayList );
			// The event's syllabus position is looked up and then lowered by up to two, never
			// below zero: 5 becomes 3, 2 becomes 0, 1 becomes 0 and 0 stays 0. The result is the
			// number placed after EditSyllabus: in the return links and in the syllabus-style
			// delete link.
			if ( iChildSyllabusPosition > 0 ) iChildSyllabusPosition -= 1;

			// The second decrement is guarded separately, so a position of 1 ends at 0 rather than
			// -1.
			if ( iChildSyllabusPosition > 0 ) iChildSyllabusPosition -= 1;  // do it twice.
			//
			//
			//
			// 2) knit together HTML response
			//
			// Look for user work to be destroyed:
			String sCommand = "Select ItemID from ItemResults where UserID <> " + userID + " and ItemID = " + iItemID;
			// A non-null result from this lookup sets bRecordsExist, which puts the advisory above
			// the form. The lookup asks for any ItemResults row for this item that belongs to a
			// user other than the editor. Both values spliced into the SQL text are ints.
			Object oCommand = SubmitSqlExecuteScalar ( sCommand, userHash );
			if ( oCommand != null ) {
				bRecordsExist = true;
			}
			//
			int iItemCategory = GetItemCategory ( sItemID, userHash );
			// The category decides everything type-specific on the page: the icon and alt key for
			// each element row, the label used in the element list sentence, and the heading. The
			// four control panel kinds share one icon and label and differ only in heading text,
			// and the same holds for the four menu bar kinds. A category that matches no branch
			// leaves the label and article text empty, so the heading reads just Editing.
			String sItemCategory = "";
			String sArticleText = "";
			//
			if ( iItemCategory == c.ITEM_TRUE_FALSE ) {
				sIconSource = sTrueFalse;
				sIconAlt = "TrueFalseIconAltText";
				sItemCategory = "True/false question";
				sArticleText = "a True/false Question";
			} else if ( iItemCategory == c.ITEM_MULTIPLE_CHOICE ) {
				sIconSource = sMultipleChoice;
				sIconAlt = "MultipleChoiceIconAltText";
				sItemCategory = "Multiple choice question";
				sArticleText = "a Multiple Choice Question";
			} else if ( iItemCategory == c.ITEM_FILL_IN ) {
				sIconSource = sFillIn;
				sIconAlt = "FillInIconAltText";
				sItemCategory = "Fill-in question";
				sArticleText = "a Fill-In Question";
			} else if ( iItemCategory == c.ITEM_SHORT_ANSWER ) {
				sIconSource = sShortAnswer;
				sIconAlt = "ShortAnswerIconAltText";
				sItemCategory = "Short answer question";
				sArticleText = "a Short Answer Question";
			} else if ( iItemCategory == c.ITEM_SLIDER ) {
				sIconSource = sSlider;
				sIconAlt = "SliderIconAltText";
				sItemCategory = "Slider question";
				sArticleText = "a Slider Question";
			} else if ( iItemCategory == c.ITEM_EXPOSITORY_FRAME ) {
				sIconSource = sExpository;
				sIconAlt = "ExpositoryIconAltText";
				sItemCategory = "Expository frame";
				sArticleText = "an Expository Frame";
			} else if ( iItemCategory == c.ITEM_EXAMINATION ) {
				sIconSource = sExam;
				sIconAlt = "ExamIconAltText";
				sItemCategory = "Examination";
				sArticleText = "an Examination";
			} else if ( iItemCategory == c.ITEM_STRAND ) {
				sIconSource = sStrand;
				sIconAlt = "StrandIconAltText";
				sItemCategory = "Strand of instruction";
				sArticleText = "a Strand of Instruction";
			} else if ( iItemCategory == c.ITEM_IMAGE_MAP ) {
				sIconSource = sImageMap;
				sIconAlt = "ImageMapIconAltText";
				sItemCategory = "Image Map";
				sArticleText = "an Image Map";
			} else if ( iItemCategory == c.ITEM_STUDENT_CONTROL_PANEL ) {
				// Control panels for students, assistants, instructors and administrators take
				// this same icon and alt key; only the article text tells them apart.
				sIconSource = sControlPanel;
				sIconAlt = "ControlPanelIconAltText";
				sItemCategory = "Control Panel";
				sArticleText = "a Student Control Panel";
			} else if ( iItemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ) {
				sIconSource = sControlPanel;
				sIconAlt = "ControlPanelIconAltText";
				sItemCategory = "Control Panel";
				sArticleText = "a Teaching Assistant Control Panel";
			} else if ( iItemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL ) {
				sIconSource = sControlPanel;
				sIconAlt = "ControlPanelIconAltText";
				sItemCategory = "Control Panel";
				sArticleText = "an Instructor Control Panel";
			} else if ( iItemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ) {
				sIconSource = sControlPanel;
				sIconAlt = "ControlPanelIconAltText";
				sItemCategory = "Control Panel";
				sArticleText = "an Administrator Control Panel";
			} else if ( iItemCategory == c.ITEM_STUDENT_MENU_BAR ) {
				sIconSource = sMenuBar;
				sIconAlt = "MenuBarIconAltText";
				sItemCategory = "Menu Bar";
				sArticleText = "a Menu Bar";
			} else if ( iItemCategory == c.ITEM_ASSISTANT_MENU_BAR ) {
				sIconSource = sMenuBar;
				sIconAlt = "MenuBarIconAltText";
				sItemCategory = "Menu Bar";
				sArticleText = "an Assistant Menu Bar";
			} else if ( iItemCategory == c.ITEM_INSTRUCTOR_MENU_BAR ) {
				sIconSource = sMenuBar;
				sIconAlt = "MenuBarIconAltText";
				sItemCategory = "Menu Bar";
				sArticleText = "an Instructor Menu Bar";
			} else if ( iItemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ) {
				sIconSource = sMenuBar;
				sIconAlt = "MenuBarIconAltText";
				sItemCategory = "Menu Bar";
				sArticleText = "an Administrator Menu Bar";
			} else if ( iItemCategory == c.ITEM_BANNER ) {
				sIconSource = sBanner;
				sIconAlt = "BannerIconAltText";
				sItemCategory = "Banner";
				sArticleText = "a Banner";
			} else if ( iItemCategory == c.ITEM_TRAILER ) {
				sIconSource = sTrailer;
				sIconAlt = "TrailerIconAltText";
				sItemCategory = "Trailer";
				sArticleText = "a Trailer";
			} else if ( iItemCategory == c.ITEM_LEFT_SIDEBAR ) {
				sIconSource = sLeftSidebarIcon;
				sIconAlt = "LeftSidebarIconAltText";
				sItemCategory = "Left Sidebar";
				sArticleText = "a Left Sidebar";
			} else if ( iItemCategory == c.ITEM_RIGHT_SIDEBAR ) {
				sIconSource = sRightSidebarIcon;
				sIconAlt = "RightSidebarIconAltText";
				sItemCategory = "Right Sidebar";
				sArticleText = "a Right Sidebar";
			} else if ( iItemCategory == c.ITEM_LOGON_FORM ) {
				sIconSource = sLogonFormIcon;
				sIconAlt = "LogonFormIconAltText";
				sItemCategory = "Logon Form";
				sArticleText = "a Logon Form";
			} else if ( iItemCategory == c.ITEM_LOGOUT_FORM ) {
				sIconSource = sLogoutFormIcon;
				sIconAlt = "LogoutFormIconAltText";
				sItemCategory = "Logout Form";
				sArticleText = "a Logout Form";
			} else if ( iItemCategory == c.ITEM_SURVEY ) {
				sIconSource = sSurvey;
				sIconAlt = "SurveyIconAltText";
				sItemCategory = "Survey";
				sArticleText = "a Survey";
			} else if ( iItemCategory == c.ITEM_DIAGNOSTIC_TEST ) {
				// Diagnostic tests are labelled Self-assessment both in the heading and in the
				// sentence that introduces the element list.
				sIconSource = sDiagnostic;
				sIconAlt = "DiagnosticIconAltText";
				sItemCategory = "Self-assessment";
				sArticleText = "a Self-assessment";
			} else if ( iItemCategory == c.ITEM_CUSTOM_TABLE ) {
				sIconSource = sCustomTable;
				sIconAlt = "CustomTableIconAltText";
				sItemCategory = "Custom Table";
				sArticleText = "a Custom Table";
			} else if ( iItemCategory == c.ITEM_EXTERNALLY_SCORED_OBJECT ) {
				sIconSource = sExternallyScoredObject;
				sIconAlt = "ExternallyScoredObjectIconAltText";
				sItemCategory = "Externally Graded Object";
				sArticleText = "an externally graded object";
			} else if ( iItemCategory == c.ITEM_UNGRADED_EXTERNAL_PROCESS ) {
				sIconSource = sUngradedExternalProcess;
				sIconAlt = "UngradedExternalProcessIconAltText";
				sItemCategory = "Ungraded External Process";
				sArticleText = "an ungraded external process";
			} else if ( iItemCategory == c.ITEM_TICKET_OFFICE ) {
				sIconSource = sTicketOfficeIcon;
				sIconAlt = "TicketOfficeIconAltText";
				sItemCategory = "Ticket Office";
				sArticleText = "a ticket office";
			} else if ( iItemCategory == c.ITEM_DATABASE_VIEWER ) {
				sIconSource = sDatabaseViewerIcon;
				sIconAlt = "DatabaseViewerIconAltText";
				sItemCategory = "Database Viewer";
				sArticleText = "a database viewer";
			} else if ( iItemCategory == c.ITEM_SEARCH_FORM ) {
				sIconSource = sSearchFormIcon;
				sIconAlt = "SearchFormIconAltText";
				sItemCategory = "Search Form";
				sArticleText = "a search form";
			}
			//
			//
			// get current weight and time limit from database
			int iWeight = 0;
			// Weight, time limit and comment box start at 0 and keep those values when no row is
			// found. Pool context wins: a pool ID that is neither empty nor 0 makes the row at
			// that pool position supply all three. Otherwise a non-empty syllabus ID makes the
			// event row supply the weight and its Deadline, held here in iTimeLimit. With neither
			// ID, all three stay 0.
			int iTimeLimit = 0;
			int iCommentBox = 0;
			// The pool test is repeated word for word wherever the page branches on pool context,
			// so the fields, the links and this lookup agree on what counts as a pool.
			if ( ( sReturnToPoolID != null ) && ( sReturnToPoolID.Trim().CompareTo ("") != 0 ) &&
					( sReturnToPoolID.CompareTo ("0" ) != 0 ) ) {
				int iPoolID = 0;
				int iPoolPosition = 0;
				// TryParse leaves 0 for a null or non-numeric pool ID or position, so the query
				// then looks for pool 0 or position 0 rather than throwing.
				int.TryParse ( sReturnToPoolID, out iPoolID );
				int.TryParse ( sReturnToPoolPosition, out iPoolPosition );
				sCommand = "Select Weight, TimeLimit, CommentBox from Pools where PoolID = " + iPoolID + 
					" and Position = " + iPoolPosition;
				SqlDataReader iDataReader = SubmitSqlExecuteReader ( sCommand, true, userHash );
				if ( iDataReader != null ) {
					if ( iDataReader.Read() ) {
						iWeight = (int)iDataReader["Weight"];
						iTimeLimit = (int)iDataReader["TimeLimit"];
						// CommentBox is unboxed as Int16, so the column must come back as a small
						// integer; a value of any other type, or a database null, throws
						// InvalidCastException. Weight and TimeLimit must come back as int for the
						// same reason.
						iCommentBox = (Int16)iDataReader["CommentBox"]; // some dbs are small ints
					}
					// The reader is closed whether or not a row was read, and a null reader leaves
					// the zero defaults in place.
					iDataReader.Close();
				}
			} else if ( ( sReturnToSyllabusID != null ) && 
					( sReturnToSyllabusID.CompareTo ("") != 0 ) ) {
				sCommand = "Select Weight, Deadline from Events where EventID = " + iEventID +
					" and SyllabusID = " + iReturnToSyllabusID;
				SqlDataReader iDataReader = SubmitSqlExecuteReader ( sCommand, true, userHash );
				if ( iDataReader != null ) {
					if ( iDataReader.Read() ) {
						iWeight = (int)iDataReader["Weight"];
						// In event context, Deadline fills iTimeLimit. The event path shows it in
						// a Days field, while the pool path splits the value into minutes and
						// seconds.
						iTimeLimit = (int)iDataReader["Deadline"];
					}
					iDataReader.Close();
				}
			}
			//
			String sTitle = GetItemTitle ( sItemID, userHash, responseBodyArrayList );
			//
			sArticleText = "Editing " + sArticleText;
			// The first heading joins Editing with the category's article text, so a slider item
			// is headed Editing a Slider Question.
			AppendHtmlHeading ( sArticleText, true, false, 2, userHash, responseBodyArrayList );
			// The title is stripped of HTML once. That stripped form appears in the second
			// heading, in the header cell and in the editable Title field.
			sTitle = StripHtml ( sTitle );
			AppendHtmlHeading ( sTitle, true, true, 0, userHash, responseBodyArrayList );
			AppendHtmlTransparentSpacer ( 4, userHash, responseBodyArrayList );
			// The advisory sits above the form so that the author sees it before changing any
			// judging elements of an item that already has other users' responses.
			if ( bRecordsExist ) {
				sMessage = "Response data already exists for this item. Please be careful, therefore, if you edit this question. You may correct spelling mistakes or make other cosmetic changes, but please be aware that if you change the judging or make other substantive changes to the question, you may invalidate the responses that students made when they answered this item.";
				BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
				AppendHtmlAuthorAdvisory ( sMessage, userHash, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			}
			//
			if ( sElementPosition.CompareTo ("") != 0 ) {
				// A non-empty element position means the page is being reloaded after an element
				// was edited. This link reloads the same command with the #bookmark fragment, so
				// the browser scrolls to the anchor that the element loop places.
				sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sCommandValueAttr + "#bookmark\">Jump down to the element last edited</a>";
				// Return to the Syllabus is added whenever the syllabus ID is not null, even when
				// it is empty; the same test is used for the links further down.
				if ( sReturnToSyllabusID != null ) {
					sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iChildSyllabusPosition + "\">Return to the Syllabus</a>";
				}
				// The Brief Index and Detailed Index links are added on every path; the link block
				// after the form and the one at the bottom of the page end with the same pair.
				sMessage += "<br><a href=\"" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
				sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
				BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
				AppendHtmlTransparentSpacer ( 4, userHash, responseBodyArrayList );
				// j3 keeps the element number from sElementPosition, counted from 1, for the
				// bookmark anchor. Without a position it stays -1, which no loop index matches.
				// sElementPosition must not be null, and a non-numeric value throws here.
				j3 = System.Convert.ToInt32 ( sElementPosition );
			}
			//
			sWidth = "" + ( iWidth + 10 );
			// The header table is 610 pixels wide, which is iWidth of 600 plus 10; the footer's
			// outer table uses the plain 600.
			BeginHtmlSizedTable ( true, 1, 0, 7, 0, sWidth, "", "", responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", sCol2Color );
			//
			// page header - replicate edit item control
			BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?ChangeItemEventParms", responseBodyArrayList );
			// Everything appended before ConcludeHtmlForm belongs to the form just opened, which
			// posts to ChangeItemEventParms. Title, Columns, Weight, Days, the three indexing
			// values and the seven identifying fields are emitted on every path. Minutes and
			// Seconds appear only on the item-bin path and in the generic weight cases, and
			// CommentBox only on the pool path.
			BeginHtmlSizedTable ( true, 0, 0, 0, 0, "\"100%\"", "dddddd", "", responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			// preview
			BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
			// The preview link points to the #preview anchor on this same page, and the item ID is
			// HTML-encoded before it is shown beside the link.
			sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sCommandValueAttr + "#preview\">Preview</a> | ItemID=" + HttpUtility.HtmlEncode ( sItemID );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
			ConcludeHtmlTableCell ( responseBodyArrayList );
			//
			// title
			BeginHtmlTableCell ( responseBodyArrayList, 2, 3, "", null );
			// The header cell shows the stripped title so that the author can compare it with the
			// editable field below.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sTitle, false, responseBodyArrayList );
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			//
			// editing formfields for step3
			ConcludeHtmlTable ( responseBodyArrayList, true );
			// After the title, three contexts decide which fields follow. A syllabus ID together
			// with a pool ID other than 0 edits a pool entry, and a syllabus ID alone edits a
			// syllabus event. With no syllabus ID the item is edited from the item bin, and all
			// five placement fields are posted empty.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You may change the title by editing the field below:", true, responseBodyArrayList );
			AppendHtmlField ( "", 1, "Title", sTitle, 40, 80, true, responseBodyArrayList );
			//
			if ( ( sReturnToSyllabusID != null ) && 
					( sReturnToSyllabusID.CompareTo ("") != 0 ) ) {
				//
				String sOldWeight = "" + iWeight;
				// sOldWeight and sOldTimeLimit are built from ints, so they are never empty. The
				// Length checks below therefore always pass, and the default of 1 set before each
				// check is replaced by the stored weight.
				String sOldTimeLimit = "" + iTimeLimit;
				//
				if ( ( sReturnToPoolID != null ) && ( sReturnToPoolID.Trim().CompareTo ("") != 0 ) &&
						( sReturnToPoolID.CompareTo ("0" ) != 0 ) ) {
					//
					AppendHtmlField ( null, 3, "Columns", "", 0, 0, true, responseBodyArrayList );
					// In the pool path, Columns is posted empty, and expository frames carry fixed
					// Weight and Days values of 0 instead of choices.
					if ( iItemCategory == c.ITEM_EXPOSITORY_FRAME ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( ( iItemCategory == c.ITEM_STUDENT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ) ) {
						// For the four control panel kinds, Weight is reused as a placement
						// choice: 1 replaces the default panel, 2 puts it above and 3 below. The
						// stored weight picks the checked button, so a stored 0 or anything above
						// 3 leaves none checked here. In the event path, by contrast, any weight
						// under 2 checks the first option.
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom control panel to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default control panel", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( ( iItemCategory == c.ITEM_STUDENT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ASSISTANT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ) ) {
						// Menu bars, banners, trailers and both sidebars repeat the same three-way
						// placement choice with their own wording, and each posts a fixed Days
						// value of 0.
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom menu bar to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default menu bar", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_BANNER ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom banner to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default banner", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_TRAILER ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom trailer to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default trailer", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_LEFT_SIDEBAR ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom left sidebar to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default left sidebar", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_RIGHT_SIDEBAR ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Where do you want your custom right sidebar to appear?", true, responseBodyArrayList );
						int iOldWeight = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldWeight = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false; 
						if ( iOldWeight == 1 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "Instead of the default right sidebar", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false; 
						if ( iOldWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );			
					} else if ( iItemCategory == c.ITEM_LOGON_FORM ) {
						// In the pool path, logon and logout forms, custom tables, ticket offices,
						// database viewers and search forms post a fixed Weight of 1 and Days of
						// 0. The event path posts a Weight of 0 for all of these except custom
						// tables.
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_LOGOUT_FORM ) {
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_CUSTOM_TABLE ) {
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_TICKET_OFFICE ) {
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_DATABASE_VIEWER ) {
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_SEARCH_FORM ) {
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else {
						// Every remaining category gets a weight menu from 1 to 100 and a time
						// limit split into minute and second menus, and its Days field is posted
						// empty.
						sMessage = "You may change the relative weight that determines how much this item counts, and";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
						sMessage = "you may set an optional time limit specifying how long the student has to answer this item.";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
						// weight
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Weight", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Weight", 1, responseBodyArrayList );
						int value = 0, iValue = -1, iOldValue = 1;
						if ( sOldWeight.Trim().Length > 0 ) {
							iOldValue = System.Convert.ToInt32 ( sOldWeight );
						}
						bOn = false;
						// The option equal to the stored weight is selected, so a stored weight of
						// 0, which is the default when no pool row was found, or one above 100
						// leaves no option selected.
						for ( value = 1; value <= 100; value++ ) {
							iValue = value;
							bOn = false;
							if ( iValue == iOldValue ) bOn = true;
							// Each option's value and visible text are the same number, so the
							// posted Weight is the chosen number itself.
							AppendHtmlDropdownMenu ( iValue.ToString(), iValue.ToString(), bOn, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
						//
						// timelimit
						int iTimeLimitMinutes = 0;
						int iTimeLimitSeconds = 0;
						// The stored time limit is split into whole minutes and leftover seconds
						// by repeated subtraction of 60: 135 gives 2 minutes and 15 seconds. A
						// limit of an hour or more yields 60 or more minutes, which the 0 to 59
						// menu cannot select. A negative limit skips the loop and leaves negative
						// seconds, so neither menu has a selection.
						int iTimeLimitInt = System.Convert.ToInt32 ( sOldTimeLimit );
						int j = iTimeLimitInt;
						while ( j >= 60 ) {
							iTimeLimitMinutes ++;
							j -= 60;
						}
						iTimeLimitSeconds = j;
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Minutes", 1, responseBodyArrayList );
						iValue = -1;
						bOn = false;
						for ( value = 0; value <= 59; value++ ) {
							iValue = value;
							bOn = false;
							if ( iValue == iTimeLimitMinutes ) bOn = true;
							AppendHtmlDropdownMenu ( iValue.ToString(), iValue.ToString(), bOn, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Seconds", 1, responseBodyArrayList );
						bOn = false;
						for ( value = 0; value <= 59; value++ ) {
							iValue = value;
							bOn = false;
							if ( iValue == iTimeLimitSeconds ) bOn = true;
							AppendHtmlDropdownMenu ( iValue.ToString(), iValue.ToString(), bOn, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
						//
						AppendHtmlField ( null, 3, "Days", "", 0, 0, true, responseBodyArrayList );
					}
					// Control panels, menu bars, banners, trailers, sidebars and custom tables
					// post an empty CommentBox, and every other pool entry gets a Yes or No
					// choice.
					if ( ( iItemCategory == c.ITEM_STUDENT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ) ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( ( iItemCategory == c.ITEM_STUDENT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ASSISTANT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ) ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_BANNER ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_TRAILER ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_LEFT_SIDEBAR ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_RIGHT_SIDEBAR ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_CUSTOM_TABLE ) {
						AppendHtmlField ( null, 3, "CommentBox", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
					} else {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want the user to be able to record comments about this item", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "when it appears on an examination?", true, responseBodyArrayList );
						bOn = false;
						// A stored comment box value of 1 checks Yes and 0 checks No; any other
						// value leaves both unchecked.
						if ( iCommentBox == 1 ) bOn = true;
						AppendHtmlRadioButton ( "CommentBox", "1", bOn, "Yes", responseBodyArrayList );
						bOn = false;
						if ( iCommentBox == 0 ) bOn = true;
						AppendHtmlRadioButton ( "CommentBox", "0", bOn, "No", responseBodyArrayList );
					}
				} else {  // editing an event
					// In the event path, the Columns setting is read from the event row; a null
					// result leaves 0.
					int iColumns = 0;
					sCommand = "select Columns from Events where EventID = " + iEventID + " and SyllabusID = " + iReturnToSyllabusID;
					Object oResult = SubmitSqlExecuteScalar ( sCommand, userHash );
					if ( oResult != null ) {
						// The Columns value is unboxed as Int16, so it must come back as a small
						// integer; any other type throws InvalidCastException.
						iColumns = (Int16)oResult;  // sql for some dbs is small int
					}
					// The placement categories and custom tables post a fixed Columns value of 1.
					// Other categories choose between the title column and full width. Any stored
					// value under 2, including the default 0, checks the title column option, 2
					// checks full width, and a value above 2 checks neither.
					if ( ( iItemCategory == c.ITEM_STUDENT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ) || 
							( iItemCategory == c.ITEM_STUDENT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ASSISTANT_MENU_BAR ) ||
							( iItemCategory == c.ITEM_INSTRUCTOR_MENU_BAR ) ||
							( iItemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ) ||
							( iItemCategory == c.ITEM_BANNER ) ||
							( iItemCategory == c.ITEM_TRAILER ) ||
							( iItemCategory == c.ITEM_LEFT_SIDEBAR ) ||
							( iItemCategory == c.ITEM_RIGHT_SIDEBAR ) ||
							( iItemCategory == c.ITEM_CUSTOM_TABLE ) ) {
						AppendHtmlField ( null, 3, "Columns", "1", 0, 0, true, responseBodyArrayList );
					} else {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want the title printed in the left column when this item appears on the syllabus,", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or would you like the instructions to fill the screen with no column on the left?", true, responseBodyArrayList );
						bOn = false;
						if ( iColumns < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Columns", "1", bOn, "Display the Title Column", responseBodyArrayList );
						bOn = false;
						if ( iColumns == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Columns", "2", bOn, "Fill the Screen", responseBodyArrayList );
					}
					// Among control panels and menu bars, only the student kinds offer a placement
					// choice in the event path, and the other kinds post a fixed Weight of 0.
					// Banners, trailers and sidebars offer the same choice, and in each case a
					// stored weight below 2 checks the first option.
					if ( iItemCategory == c.ITEM_STUDENT_CONTROL_PANEL ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this control panel appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default control panel", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( ( iItemCategory == c.ITEM_ASSISTANT_CONTROL_PANEL ) ||
									( iItemCategory == c.ITEM_INSTRUCTOR_CONTROL_PANEL ) ||
									( iItemCategory == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ) ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_STUDENT_MENU_BAR ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this menu bar appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default menu bar", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( ( iItemCategory == c.ITEM_ASSISTANT_MENU_BAR ) ||
									( iItemCategory == c.ITEM_INSTRUCTOR_MENU_BAR ) ||
									( iItemCategory == c.ITEM_ADMINISTRATOR_MENU_BAR ) ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_BANNER ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this banner appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default banner", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_TRAILER ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this trailer appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default trailer", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_LEFT_SIDEBAR ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this left sidebar appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default left sidebar", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_RIGHT_SIDEBAR ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<br>Where should this right sidebar appear?", true, responseBodyArrayList );
						bOn = false;
						if ( iWeight < 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "1", bOn, "In place of the default right sidebar", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 2 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "2", bOn, "Above it", responseBodyArrayList );
						bOn = false;
						if ( iWeight == 3 ) bOn = true;
						AppendHtmlRadioButton ( "Weight", "3", bOn, "Below it", responseBodyArrayList );
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );	
					} else if ( iItemCategory == c.ITEM_LOGON_FORM ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_LOGOUT_FORM ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_CUSTOM_TABLE ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "1", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_EXPOSITORY_FRAME ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_TICKET_OFFICE ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_DATABASE_VIEWER ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else if ( iItemCategory == c.ITEM_SEARCH_FORM ) {
						AppendHtmlBreak ( responseBodyArrayList );
						AppendHtmlField ( null, 3, "Weight", "0", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Days", "0", 0, 0, true, responseBodyArrayList );
					} else {
						// Every remaining category shows plain text fields for weight and days,
						// filled from the event's Weight and Deadline, while Minutes and Seconds
						// are posted empty.
						sMessage = "You may change the relative weight that determines how much this item counts, and";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
						sMessage = "you may change the deadline that tells how many days the student has to complete this item.";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
						AppendHtmlField ( "Weight", 1, "Weight", sOldWeight, 4, 16, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Minutes", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Seconds", "", 0, 0, true, responseBodyArrayList );
						AppendHtmlField ( "Days Allowed", 1, "Days", sOldTimeLimit, 4, 16, true, responseBodyArrayList );
					}
				}
			} else {
				// editing an item from the item bin
				AppendHtmlField ( null, 3, "Columns", "", 0, 0, true, responseBodyArrayList );
				// With no syllabus or pool row to read from, Columns above and the weight and time
				// fields here are all posted empty.
				AppendHtmlField ( null, 3, "Weight", "", 0, 0, true, responseBodyArrayList );
				AppendHtmlField ( null, 3, "Minutes", "", 0, 0, true, responseBodyArrayList );
				AppendHtmlField ( null, 3, "Seconds", "", 0, 0, true, responseBodyArrayList );
				AppendHtmlField ( null, 3, "Days", "", 0, 0, true, responseBodyArrayList );
			}

			//
			// Indexing option
			int iShowInIndex = getIndexingControlSettingOfEvent(sEventID, userHash, responseBodyArrayList);
			// The event's current indexing choice, label and icon are written into the form with
			// their current values, so the post carries them along with the edited fields.
			AppendHtmlField(null, 3, "Indexing", iShowInIndex.ToString(), 0, 0, false, responseBodyArrayList);
			
			String sIndexLabel = getIndexLabelSettingOfEvent(sEventID, userHash, responseBodyArrayList);
			AppendHtmlField( null, 3, "IndexLabel", sIndexLabel, 0, 0, false, responseBodyArrayList );

			String sIndexIcon = getIndexIconSettingOfEvent(sEventID, userHash, responseBodyArrayList);
			AppendHtmlField( null, 3, "IndexIcon", sIndexIcon, 0, 0, false, responseBodyArrayList );

			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To register the change, click the Change button.", true, responseBodyArrayList );
			AppendHtmlSubmitButton ( "Change", true, responseBodyArrayList );
			// The identifying values go into the form as they arrived, not HTML-encoded and with
			// no check for null. In this way the post names the item, event, syllabus, pool slot,
			// module and return position being edited.
			AppendHtmlField ( null, 3, "ItemID", sItemID, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "PoolID", sReturnToPoolID, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "PoolPosition", sReturnToPoolPosition, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "ModuleID", sReturnToModuleID, 0, 0, false, responseBodyArrayList );
			AppendHtmlField ( null, 3, "ReturnPosition", sReturnToPosition, 0, 0, false, responseBodyArrayList );
			// The form closes before the element list, so nothing in the list is submitted by the
			// Change button.
			ConcludeHtmlForm ( true, responseBodyArrayList );
		
			// elements
			sMessage = "Printed below is a list of the elements that have been entered so far into this " + 
				sItemCategory.ToLower() + ".";
			// The sentence above uses the lower-cased category label, for example into this
			// multiple choice question, and links to the same #preview anchor as the header.
			sMessage += " Beneath these elements is a <a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sCommandValueAttr + "#preview\">preview</a> that shows how this item will appear on screen.";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
			AppendHtmlBreak ( responseBodyArrayList );
			//
			sMessage = "";
			// A pool ID other than empty or 0 adds a link back to the pool editor. The link is
			// built as EditPoolAtItem followed directly by iErrorPosition and then the
			// dot-separated pool, module, return position, event and syllabus values. A pool
			// position of 3 therefore gives EditPoolAtItem2 followed by those five values.
			if ( ( sReturnToPoolID != null ) && ( sReturnToPoolID.Trim().CompareTo ("") != 0 ) &&
					 ( sReturnToPoolID.CompareTo ("0" ) != 0 ) ) {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + iErrorPosition + "." + sReturnToPoolIDAttr +
					"." + sReturnToModuleIDAttr + "." + sReturnToPositionAttr + "." + sEventIDAttr + "." +
					sReturnToSyllabusIDAttr + "\">Return to the Pool Editor</a> | ";
			}
			// A positive iErrorPosition, which exists only when a pool position above zero was
			// passed, picks the pool-style delete link. Otherwise the delete link carries the
			// adjusted syllabus position, the event and the syllabus.
			if ( iErrorPosition > 0 ) {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteItem>" + iErrorPosition +
					"." + sReturnToPoolIDAttr + "." + sReturnToModuleIDAttr + "." + sReturnToPositionAttr +
					"." + sEventIDAttr + "." + sReturnToSyllabusIDAttr + "\">Delete an Item</a>";
			} else {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteItem:" +
					iChildSyllabusPosition + "." + sEventIDAttr + "." + sReturnToSyllabusIDAttr +
					"\">Delete an Item</a>";
			}
			if ( sReturnToSyllabusID != null ) {
				sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iChildSyllabusPosition + "\">Return to the Syllabus</a>";
			}
			sMessage += "<br><a href=\"" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
			sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
			AppendHtmlBreak ( responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
			//
			ConcludeHtmlTableCell ( responseBodyArrayList );
			// These close the row and the outer table opened before the form, after the cell
			// closed just above, so the element list starts outside the form's table.
			ConcludeHtmlTableRow ( responseBodyArrayList );
			ConcludeHtmlTable ( responseBodyArrayList, true );
//
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );

//
			// get element ArrayLists
			//
			ArrayList parameterArray = new ArrayList();
			// collectItemEntriesIntoArrayLists fills these lists in parallel, so index j2 names
			// the same element in each. The loop reads the element type from parameterArray and an
			// int k from arg3Array. It reads strings from arg1Array as sArg1, arg4Array as sArg2
			// and arg5Array as sArg4. A list shorter than parameterArray makes the indexing throw.
			ArrayList arg1Array = new ArrayList();
			ArrayList arg2Array = new ArrayList();
			ArrayList arg3Array = new ArrayList();
			ArrayList arg4Array = new ArrayList();
			ArrayList arg5Array = new ArrayList();
			//
			if ( (sItemID == null) || (sItemID.Trim().Length == 0) ) {
				// A missing item ID is written to the Application event log under the Serf source
				// with the null-item event ID. The page then carries on and builds the element
				// list from whatever the collector returns.
				String sEventLogMessage = "ItemID is null in editItem().";
				WriteMessageToEventLog("Serf", "Application", sEventLogMessage, EventLogEntryType.Error, c.EVENT_LOG_null_itemID);
				// Serf had a problem; it has written a message to the event log about the fact that we accessed the item without specifying the itemID value. One interpretation of this log entry is that sEventID came to this thread in the form: EditItem. The proper form is EditItem:itemID.
			}
			//
			collectItemEntriesIntoArrayLists ( sItemID, parameterArray, arg1Array, arg2Array,
				arg3Array, arg4Array, arg5Array, userHash, responseBodyArrayList );
			//
			int j2 = 0;
			// j2 is declared outside the loop because the footer reuses it. After the loop it
			// equals the element count, so the footer controls get the count plus one: 6 for an
			// item with 5 elements, one past the last element.
			for ( j2 = 0; j2 < parameterArray.Count; j2 ++ ) {
				//
				// emit element
				if ( j2 == j3 - 1 ) {
					// The anchor is placed before element number j3, counted from 1, so the jump
					// link lands on the element that was just edited.
					sMessage = "<a name=\"bookmark\"></a>";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
				}
				//
				//
				sWidth = "" + iWidth;
				// Each element becomes one block div that holds a control block, made of its edit
				// controls, icon and number, followed by a details table; the divs close in
				// reverse order at the end of the iteration.
				BeginHtmlDivAsClass ( "item_editor_element_block", responseBodyArrayList );
				//
				// display edit options
				BeginHtmlDivAsClass ( "item_editor_control_block", responseBodyArrayList );
				BeginHtmlDivAsClass ( "item_editor_controls", responseBodyArrayList );
				// The edit controls receive the element's position counted from 1, which matches
				// the number shown beside the element.
				appendHtmlEditItemControls ( iItemID, j2 + 1, sEventID, 
					sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID,
					sReturnToPosition, c.sMyIPAddress, sCommandValue, userHash, responseBodyArrayList );
				ConcludeHtmlDiv ( "item_editor_controls", responseBodyArrayList );
				//
				BeginHtmlDivAsClass ( "item_editor_icon_and_parameters", responseBodyArrayList );
				// An empty icon path shows a non-breaking space instead of an image. A path that
				// does not start with http is treated as site-relative and prefixed with the Serf
				// web URL, and an absolute icon URL passes through unchanged.
				if ( sIconSource == null ) sIconSource = "";
				String sMessage2 = "<img src=\"";
				if ( ( sIconSource != null ) && !(sIconSource.StartsWith ("http"))) {
					sMessage2 += sSerfWebURL;
				}
				sMessage2 += sIconSource + "\" width=18 height=19"; 
				// The alt text for the icon is attached through AppendAltTextTag, using the
				// category's alt key, before the tag is closed.
				sMessage2 = AppendAltTextTag ( sMessage2, sIconAlt, userHash );
				sMessage2 += ">";
				if ( sIconSource.CompareTo ("") == 0 ) sMessage2 = "&nbsp";
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage2, false, responseBodyArrayList );
				//
				int j = (int)parameterArray[j2];
				// k must be a boxed int and the three string lists must hold strings or nulls; any
				// other content makes the casts throw.
				int k = (int)arg3Array[j2];
				String sArg1 = (String)arg1Array[j2];
				String sArg2 = (String)arg4Array[j2];
				String sArg4 = (String)arg5Array[j2];
				//
				//
				sMessage2 = "" + (j2 + 1) + " | Parameter="  + j;
				// A nonzero k on a distractor or exhaustive choice adds the shuffle icon. The icon
				// follows the same relative-path rule as the item icon, without alt text.
				if ( k != 0 ) {
					if ( ( j == c.ELEMENT_DISTRACTOR_CHOICE ) || ( j == c.ELEMENT_EXHAUSTIVE_CHOICE ) ) {
						sMessage2 += " | <img src=\"";
						if ( ( sShuffle != null ) && !(sShuffle.StartsWith ("http"))) {
							sMessage2 += sSerfWebURL;
						}
						sMessage2 += sShuffle + "\" width=18 height=19>";
					}
				}
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage2, false, responseBodyArrayList );
				ConcludeHtmlDiv ( "item_editor_icon_and_parameters", responseBodyArrayList );
				//
				ConcludeHtmlDiv ( "item_editor_control_block", responseBodyArrayList );
				// element details
				sWidth = "" + ( iWidth - iCellSpacing*2 - iCellPadding*4 );
				// Each element type fills the element_info table with label and value rows drawn
				// from its own mix of sArg1, sArg2, sArg4 and k. An element type not listed in the
				// chain gets an empty table.
				BeginHtmlTableWithStyle ( "element_info", userHash, responseBodyArrayList );
				if ( j == c.ELEMENT_TEXT_BLOCK ) {
					displayHtmlLeftRightElementInfo ( "Text Block", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_IMAGE ) {
					displayHtmlLeftRightElementInfo ( "Image", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LEFT_ICON ) {
					displayHtmlLeftRightElementInfo ( "Left icon", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_RIGHT_ICON ) {
					displayHtmlLeftRightElementInfo ( "Right icon", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_ANSWER ) {
					displayHtmlLeftRightElementInfo ( "Answer", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_FEEDBACK_FOR_TRUE ) {
					displayHtmlLeftRightElementInfo ( "Feedback for True", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_FEEDBACK_FOR_FALSE ) {
					displayHtmlLeftRightElementInfo ( "Feedback for False", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DISTRACTOR_CHOICE ) {
					displayHtmlLeftRightElementInfo ( "Correct Answer", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_EXHAUSTIVE_CHOICE ) {
					displayHtmlLeftRightElementInfo ( "Distractor", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_MULTIPLE_CHOICE_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_FILL_IN_BLANK ) {
					// For a fill-in blank, k is the blank length in characters, and the Text row
					// appears only when sArg1 is not blank.
					String sUserString = "The answer blank is currently " + k + " characters long.";
					displayHtmlLeftRightElementInfo ( "Blank", sUserString, userHash, responseBodyArrayList );
					if ( sArg1.Trim().CompareTo ("") != 0 ) {
						displayHtmlLeftRightElementInfo ( "Text", sArg1, userHash, responseBodyArrayList );
					}
				} else if ( j == c.ELEMENT_MATCHING_JUDGE ) {
					// For every judge element, k of 1 means the match ignores case and any other
					// value means it is case sensitive. sArg1 holds the answer text, and sArg2 and
					// sArg4 hold the feedback texts where two are shown.
					displayHtmlLeftRightElementInfo ( "Correct Answer", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_NON_MATCHING_JUDGE ) {
					displayHtmlLeftRightElementInfo ( "Incorrect Answer", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case Sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_OTHER_ANSWERS_JUDGE ) {
					displayHtmlLeftRightElementInfo ( "Other Incorrect Answers", "Unexpected answers will trigger the feedback provided here.", userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_FILL_IN_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SHORT_ANSWER_BLANK ) {
					// The blank's size is reported as k characters wide and sArg2 lines high, with
					// a plural added above 1. A k of 40 with sArg2 of 3 gives 40 characters wide
					// and 3 lines high, and a k of 1 gives 1 character. sArg2 must be numeric,
					// because it is converted to decide the plural.
					sMessage = "The answer blank will be " + k + " character";
					if ( k > 1 ) sMessage += "s";
					sMessage += " wide and " + sArg2 + " line";
					int iRows = System.Convert.ToInt32 ( sArg2 );
					if ( iRows > 1 ) { sMessage += "s"; }
					sMessage += " high.";
					displayHtmlLeftRightElementInfo ( "Blank", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SHORT_ANSWER_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button", "This causes the answer button to appear on screen.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SHORT_ANSWER_JUDGE ) {
					displayHtmlLeftRightElementInfo ( "Correct", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "OK feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Wrong feedback", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_MATCHING_JUDGE_HERE ) {
					displayHtmlLeftRightElementInfo ( "Correct Here", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "OK feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Wrong feedback", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_NON_MATCHING_SHORT_ANSWER_JUDGE ) {
					displayHtmlLeftRightElementInfo ( "Incorrect", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "OK Feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Wrong feedback", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_NON_MATCHING_SHORT_ANSWER_JUDGE_HERE ) {
					displayHtmlLeftRightElementInfo ( "Incorrect Here", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Case", "The answer is not case sensitive; capitalization is not judged.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Case", "Case sensitive; capitalization must match when the user responds.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "OK feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Wrong feedback", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SLIDER ) {
					// A slider element shows its left and right end labels from sArg1 and sArg2;
					// each notch element after it reads k of 1 as a correct notch.
					displayHtmlLeftRightElementInfo ( "Slider", "This causes the answer blank to appear on screen.", userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Left End Label", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Right End Label", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SLIDER_NOTCH ) {
					displayHtmlLeftRightElementInfo ( "Notch", "This puts a notch on the slider.", userHash, responseBodyArrayList );
					// A notch with k of 1 counts as correct, and any other k counts as incorrect;
					// sArg2 is its feedback and sArg4 its alternate text.
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Correct", "This notch is considered a correct answer.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Incorrect", "This notch is considered an incorrect answer.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_NEXT_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button", "This causes the next button to appear on screen.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_IMAGE_MAP_IMAGE ) {
					displayHtmlLeftRightElementInfo ( "Image", sArg1, userHash, responseBodyArrayList );
					// An image map image is centered only when k is 1, and any other value reads
					// as not centered.
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Centering", "This image will be centered.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Centering", "This image is not centered.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_IMAGE_MAP_CORRECT_OBJECT ) {
					displayHtmlLeftRightElementInfo ( "Correct Answer", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_IMAGE_MAP_DISTRACTOR_OBJECT ) {
					displayHtmlLeftRightElementInfo ( "Distractor", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Feedback", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SIMPLE_URL ) {
					displayHtmlLeftRightElementInfo ( "Hyperlink", sArg1, userHash, responseBodyArrayList );
					// The link row prefers the web link in sArg2 when that is not blank. Otherwise
					// it shows the launch target from sArg4 unless that is null or -1, and in that
					// case it reports that the area has no link.
					String sComboTarget = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_LAUNCHTARGET );
					if ( (sArg2 != null) && ( sArg2.Trim().Length > 0 ) ) {
						displayHtmlLeftRightElementInfo ( "Web Link", sArg2, userHash, responseBodyArrayList );
					} else if ( (( sComboTarget != null) && !(sComboTarget.Equals ("-1")))) {
						displayHtmlLeftRightElementInfo ( "Hyperlink", sComboTarget, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Hyperlink", "This area has no link.", userHash, responseBodyArrayList );
					}
					String sAlt = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_ALT );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sAlt, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SIMPLE_IMAGE_ANCHOR ) {
					displayHtmlLeftRightElementInfo ( "Image", sArg1, userHash, responseBodyArrayList );
					// An image anchor reads k of 1 as ending the line. Its link target, alt text,
					// rollover image and new-window flag come from sArg4 through the LINK_
					// positions, and the flag means a separate window only when it is exactly 1.
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "End of Line", "This image ends the line it's on.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "End of Line", "This image does not end the line it's on.", userHash, responseBodyArrayList );
					}
					String sHref = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_LAUNCHTARGET );
					if ( (sArg2 != null) && ( sArg2.Trim().Length > 0 ) ) {
						displayHtmlLeftRightElementInfo ( "Web Link", sArg2, userHash, responseBodyArrayList );
					} else if ( (( sHref != null) && !(sHref.Equals ("-1")))) {
						displayHtmlLeftRightElementInfo ( "Hyperlink", sHref, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Hyperlink", "This image has no link.", userHash, responseBodyArrayList );
					}
					String sAlt = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_ALT );
					displayHtmlLeftRightElementInfo ( "Alternate Text", sAlt, userHash, responseBodyArrayList );
					String sRolloverImageSource = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_IMAGE );
					displayHtmlLeftRightElementInfo ( "Image to display if object selected", sRolloverImageSource, userHash, responseBodyArrayList );
					String sNewWindow = GetValueFromDoubleTildeComboValue ( sArg4, c.LINK_NEW_WINDOW );
					if ( sNewWindow.Equals ("1") ) {
						displayHtmlLeftRightElementInfo ( "Launch", "In a separate window", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Launch", "In the same window", userHash, responseBodyArrayList );
					}
				} else if ( j == c.ELEMENT_SIMPLE_TEXT_ANCHOR ) {
					displayHtmlLeftRightElementInfo ( "Text", sArg1, userHash, responseBodyArrayList );
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "End of Line", "This text ends the line it's on.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "End of Line", "This text does not end the line it's on.", userHash, responseBodyArrayList );
					}
					// A text anchor keeps six values in sArg4: 1 the link target, 2 and 3 the
					// prepend and append space flags, 4 the style class, 5 the new-window flag and
					// 6 the form element ID the text labels. The flags read Yes only when exactly
					// 1. The link row uses the same order as a simple URL: sArg2 first, then value
					// 1 unless it is null or -1.
					String sWithPrefixBlank = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					String sWithPrependedSpace = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					if ( sWithPrependedSpace.Equals ("1") ) {
						sWithPrependedSpace = "Yes";
					} else {
						sWithPrependedSpace = "No";
					}
					String sWithAppendedSpace = GetValueFromDoubleTildeComboValue ( sArg4, 3 );
					if ( sWithAppendedSpace.Equals ("1") ) {
						sWithAppendedSpace = "Yes";
					} else {
						sWithAppendedSpace = "No";
					}
					displayHtmlLeftRightElementInfo ( "Prepend Blank Space", sWithPrependedSpace, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Append Blank Space", sWithAppendedSpace, userHash, responseBodyArrayList );
					if ( (sArg2 != null) && ( sArg2.Trim().Length > 0 ) ) {
						displayHtmlLeftRightElementInfo ( "Web Link", sArg2, userHash, responseBodyArrayList );
					} else if ( (( sWithPrefixBlank != null) && !(sWithPrefixBlank.Equals ("-1")))) {
						displayHtmlLeftRightElementInfo ( "Hyperlink", sWithPrefixBlank, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Hyperlink", "This text has no link.", userHash, responseBodyArrayList );
					}
					String sUserStyleClass = GetValueFromDoubleTildeComboValue ( sArg4, 4 );
					displayHtmlLeftRightElementInfo ( "Style Class", sUserStyleClass, userHash, responseBodyArrayList );
					String sNewWindow = GetValueFromDoubleTildeComboValue ( sArg4, 5 );
					if ( sNewWindow.Equals ("1") ) {
						displayHtmlLeftRightElementInfo ( "Launch", "In a separate window", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Launch", "In the same window", userHash, responseBodyArrayList );
					}
					String sForID = GetValueFromDoubleTildeComboValue ( sArg4, 6 );
					// A label-for ID is shown only when it is non-null, non-empty and not -1.
					if ( ( sForID != null ) && ( sForID.Length > 0 ) && !(sForID.Equals ("-1")) ) {
						displayHtmlLeftRightElementInfo ( "Label is for ID", sForID, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Label is for ID", "This text is not a label for a form element ID.", userHash, responseBodyArrayList );
					}
				} else if ( j == c.CUSTOM_TABLE_COLUMN ) {
					// sArg1 of 1 keeps the column in the current row, and anything else starts a
					// new row. k from 1 to 3 and sArg2 from 1 to 3 choose the vertical and
					// horizontal alignment, and values outside those ranges add no alignment row.
					// sArg4 holds the background color, width and style class as values 1 to 3.
					if ( sArg1.Equals ("1") ) {
						displayHtmlLeftRightElementInfo ( "Alongside", "This column appears alongside the previous column.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "New Row", "This column begins a new row.", userHash, responseBodyArrayList );
					}
					if ( k == 1 ) {
						displayHtmlLeftRightElementInfo ( "Vertical Align", "Top", userHash, responseBodyArrayList );
					} else if ( k == 2 ) {
						displayHtmlLeftRightElementInfo ( "Vertical Align", "Middle", userHash, responseBodyArrayList );
					} else if ( k == 3 ) {
						displayHtmlLeftRightElementInfo ( "Vertical Align", "Bottom", userHash, responseBodyArrayList );
					} 
					if ( sArg2.Equals ("1") ) {
						displayHtmlLeftRightElementInfo ( "Horizontal Align", "Left justify", userHash, responseBodyArrayList );
					} else if ( sArg2.Equals ("2") ) {
						displayHtmlLeftRightElementInfo ( "Horizontal Align", "Center", userHash, responseBodyArrayList );
					} else if ( sArg2.Equals ("3") ) {
						displayHtmlLeftRightElementInfo ( "Horizontal Align", "Right justify", userHash, responseBodyArrayList );
					}
					String sComboBackgroundColor = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					displayHtmlLeftRightElementInfo ( "Background Color", GetColorName(sComboBackgroundColor), userHash, responseBodyArrayList );
					String sComboWidth = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Column Width", sComboWidth, userHash, responseBodyArrayList );
					String sComboStyleClass = GetValueFromDoubleTildeComboValue ( sArg4, 3 );
					displayHtmlLeftRightElementInfo ( "Style Class", sComboStyleClass, userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_TABLE_FORMAT ) {
					// A table format element keeps the border thickness in sArg1, the spacing
					// between cells in k and the padding inside cells in sArg2.
					displayHtmlLeftRightElementInfo ( "Border Thickness", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Space Between Cells", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Space Inside Cells", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_TABLE_COLORS ) {
					displayHtmlLeftRightElementInfo ( "Background Color", GetColorName(sArg1), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Text Color", GetColorName(sArg4), userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_TABLE_LAYOUT ) {
					// sArg1 of 0 means the table sizes itself. Only k of 2 means not centered, so
					// any other k reads as centered. sArg2 counts the equal columns, with 0
					// meaning none: 3 gives The table has 3 equal columns, and 1 gives 1 equal
					// column.
					if ( sArg1.Equals ("0") ) {
						displayHtmlLeftRightElementInfo ( "Table Width", "Autosize: the table will size itself.", userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Table Width", sArg1, userHash, responseBodyArrayList );
					}
					//
					sMessage = "The table is centered.";
					if ( k == 2 ) sMessage = "The table is not centered.";
					displayHtmlLeftRightElementInfo ( "Centering", sMessage, userHash, responseBodyArrayList );
					//
					if ( sArg2.Equals ("0") ) {
						sMessage = "The table does not have equal columns.";
					} else {
						sMessage = "The table has " + sArg2 + " equal column";
						if ( !(sArg2.Equals ("1")) ) sMessage += "s";
						sMessage += ".";
					}
					displayHtmlLeftRightElementInfo ( "Equal Columns", sMessage, userHash, responseBodyArrayList );
					//
					String sComboBackgroundColor = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					displayHtmlLeftRightElementInfo ( "Background Color", GetColorName(sComboBackgroundColor), userHash, responseBodyArrayList );
					String sComboStyleClass = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Style Class", sComboStyleClass, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PLACE_CONTROL_PANEL ) {
					// Each placement element shows the placed item's ID from sArg1 with that
					// item's title. k reads 1 as replacing the default, 2 as above it and 3 as
					// beneath it.
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Control Panel", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default control panel."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default control panel."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default control panel."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_TABLE_END ) {
					displayHtmlLeftRightElementInfo ( "Close Table", "Closes the current table.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PLACE_IMAGE_MAP ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Image Map", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "The image map is centered."; } else if ( k == 2 ) {
									sMessage = "The image map is not centered."; }
					displayHtmlLeftRightElementInfo ( "Centering", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DIAGNOSTIC_JUDGE ) {
					//
					sMessage = GetTextOfElementInItem ( sItemID, sArg1, userHash, responseBodyArrayList );
					// sArg1 names another element of this item, shown by its text; when the item
					// is a slider, that text is replaced by the notch number. k is the diagnostic
					// weight, and sArg2 is the diagnosis ID, shown with its title.
					if ( iItemCategory == c.ITEM_SLIDER ) {
						sMessage = "Notch " + GetNotchNumberForParameterPosition ( sItemID, sArg1,
							userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Diagnostic Answer", sMessage, userHash, responseBodyArrayList );
					//
					displayHtmlLeftRightElementInfo ( "Diagnostic Weight", k.ToString(), userHash, responseBodyArrayList );
					//
					sMessage = sArg2 + ": " + getDiagnosisTitle ( sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Diagnosis", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PLACE_MENU_BAR ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Menu Bar", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default menu bar."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default menu bar."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default menu bar."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PLACE_BANNER ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Banner", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default banner."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default banner."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default banner."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PLACE_TRAILER ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Trailer", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default trailer."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default trailer."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default trailer."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_LEFT_SIDEBAR_AS_ELEMENT ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Left Sidebar", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default left sidebar."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default left sidebar."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default left sidebar."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.CUSTOM_RIGHT_SIDEBAR_AS_ELEMENT ) {
					sMessage = "ID " + sArg1 + ": " + GetItemTitle ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Right Sidebar", sMessage, userHash, responseBodyArrayList );
					if ( k == 1 ) { sMessage = "Replaces the default right sidebar."; } else if ( k == 2 ) {
						sMessage = "Appears just above the default right sidebar."; } else if ( k == 3 ) {
						sMessage = "Appears just beneath the default right sidebar."; }
					displayHtmlLeftRightElementInfo ( "Position", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_BEGIN_PERSISTENT_VARIABLES ) {
					displayHtmlLeftRightElementInfo ( "Variable Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Variable Contents", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_END_PERSISTENT_VARIABLES ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Action", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_REGISTER_RETURN_ADDRESS ) {
					displayHtmlLeftRightElementInfo ( "Return address variable name", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_REGISTER_GRADE_RETURN_VARIABLE ) {
					displayHtmlLeftRightElementInfo ( "Grade return variable name", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_REGISTER_FEEDBACK_RETURN_VARIABLE ) {
					displayHtmlLeftRightElementInfo ( "Feedback return variable name", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_INSERT_USERNAME ) {
					displayHtmlLeftRightElementInfo ( "Variable Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Variable Contents", "The user's Serfname will be sent as the value of this variable.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_COPY_FROM_BACKPACK ) {
					// sArg1 holds the variable reference that GetVarNameFromVariables turns into
					// the name shown, and sArg2 is the name the value is sent under.
					String sVarName = GetVarNameFromVariables ( sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Backpack Variable", sVarName, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name to Send It As", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_INSERT_FIRST_NAME ) {
					displayHtmlLeftRightElementInfo ( "Variable Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Variable Contents", "The user's first name will be sent as the value of this variable.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_INSERT_LAST_NAME ) {
					displayHtmlLeftRightElementInfo ( "Variable Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Variable Contents", "The user's last name will be sent as the value of this variable.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_INSERT_EMAIL_ADDRESS ) {
					displayHtmlLeftRightElementInfo ( "Variable Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Variable Contents", "The user's e-mail address will be sent as the value of this variable.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_INPUT_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Input Field Name", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Display Length", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SQL_COMMAND ) {
					// For the database elements, k selects the data source. 0 shows the default
					// database label, and any other value is looked up with GetDataSourceTitle.
					sMessage = "Serf Default Database";
					if ( k != 0 ) {
						sMessage = GetDataSourceTitle ( k, userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Data Source", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "SQL Command", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_REGISTER_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					// A register button's k is a roster ID, and 0 shows None right now instead of
					// a roster title.
					sMessage = "None right now.";
					if ( k != 0 ) {
						sMessage = GetRosterTitle ( k.ToString(), userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Roster", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_PASSWORD_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Password Field Display Length", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LOGON_NAME_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Logon Name Display Length", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_FIRST_NAME_FIELD ) {
					displayHtmlLeftRightElementInfo ( "First Name Display Length", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LAST_NAME_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Last Name Display Length", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_EMAIL_FIELD ) {
					displayHtmlLeftRightElementInfo ( "E-mail Address Display Length", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Character Limit", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prompt", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_ACTION_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					if ( sArg2 != null && sArg2.Trim().Length > 0 ) {
						displayHtmlLeftRightElementInfo ( "Branch", sArg2, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Branch", "This button has no branch.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Branch Parameters", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DISPLAY_FIELD ) {
					// A display field keeps its table name and its prepend and append space flags
					// in sArg4 as values 1 to 3, and each flag reads Yes only when exactly 1.
					String sDataTableName = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					displayHtmlLeftRightElementInfo ( "Data Table Name", sDataTableName, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name of Field to Display", sArg1, userHash, responseBodyArrayList );
					String sWithPrefixBlank = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					if ( sWithPrefixBlank.Equals ("1") ) {
						sWithPrefixBlank = "Yes";
					} else {
						sWithPrefixBlank = "No";
					}
					String sWithAppendedBlank = GetValueFromDoubleTildeComboValue ( sArg4, 3 );
					if ( sWithAppendedBlank.Equals ("1") ) {
						sWithAppendedBlank = "Yes";
					} else {
						sWithAppendedBlank = "No";
					}
					displayHtmlLeftRightElementInfo ( "Prepend Blank Space", sWithPrefixBlank, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Append Blank Space", sWithAppendedBlank, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DISPLAY_FIELD_AS_URL ) {
					displayHtmlLeftRightElementInfo ( "Data Table Name", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name of Field to Display as URL", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Prefix to Prepend", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_EDIT_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Name of Field to Edit", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Data Table Name", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Height", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Width", k.ToString(), userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_QUEUE_SQL ) {
					sMessage = "Serf Default Database";
					if ( k != 0 ) {
						sMessage = GetDataSourceTitle ( k, userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Data Source", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "SQL Command to Queue", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Skip with field(s) blank", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_RETRIEVE_RECORD ) {
					sMessage = "Serf Default Database";
					if ( k != 0 ) {
						sMessage = GetDataSourceTitle ( k, userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Data Source", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "SQL Command to Retrieve Record", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Data Table", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DISPLAY_MENU ) {
					displayHtmlLeftRightElementInfo ( "Menu Source Data Table", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Selector Data Table", sArg2, userHash, responseBodyArrayList );
					//
					String sFilterField = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					// The selector field and filter value from sArg4 pass through
					// ConvertHtmlHexCodesToChars before display. A k of 0 shows All Items as the
					// menu size, and value 3 of 1 marks multiple selection.
					sFilterField = ConvertHtmlHexCodesToChars ( sFilterField, false );
					displayHtmlLeftRightElementInfo ( "Selector Field", sFilterField, userHash, responseBodyArrayList );
					String sFilterValue = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					sFilterValue = ConvertHtmlHexCodesToChars ( sFilterValue, false );
					displayHtmlLeftRightElementInfo ( "Selector Filter", sFilterValue, userHash, responseBodyArrayList );
					//
					String sMenuSize = k.ToString();
					if ( sMenuSize.Equals ("0") ) sMenuSize = "All Items"; 
					displayHtmlLeftRightElementInfo ( "Menu Size", sMenuSize, userHash, responseBodyArrayList );
					String sSelectionMode = GetValueFromDoubleTildeComboValue ( sArg4, 3 );
					if ( sSelectionMode.Equals ("1") ) sMessage = "Multiple"; else sMessage = "Single"; 
					displayHtmlLeftRightElementInfo ( "Selection Mode", sMessage, userHash, responseBodyArrayList );
					String sDisplayField = GetValueFromDoubleTildeComboValue ( sArg4, 4 );
					displayHtmlLeftRightElementInfo ( "Menu Item Display", sDisplayField, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_ENTRY_FIELD ) {
					String sDataTable = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					String sSeedField = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Entry Data Table", sDataTable, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name of Field to Enter", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Height", sArg2, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Width", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Seed Field", sSeedField, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_BEGIN_SEQUENCER ) {
					displayHtmlLeftRightElementInfo ( "Begin sequencer number of records", k.ToString(), userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Skip with field(s) blank", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Display the number of records in this table", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_END_SEQUENCER ) {
					displayHtmlLeftRightElementInfo ( "End Sequencer", "This element has no parameters", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Next Button Label", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Source Table", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Previous Button Label", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Source Table", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Update Button Label", sArg1, userHash, responseBodyArrayList );
					if ( sArg2 != null && sArg2.Trim().Length > 0 ) {
						displayHtmlLeftRightElementInfo ( "Branch", sArg2, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Branch", "This button has no branch.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Branch Parameters", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_AJAX_GRADED_LAUNCH_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Link", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LOGOUT_FORM_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					// For logon and logout buttons, k is a course ID, and 0 shows None right now.
					// A course name beginning with ---: is shown as empty.
					sMessage = "None right now.";
					if ( k != 0 ) {
						sMessage = GetFullNameOfCourse ( k, userHash, responseBodyArrayList );
					}
					if ( sMessage.StartsWith ("---:")) sMessage = "";
					displayHtmlLeftRightElementInfo ( "Course", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LOGON_FORM_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					sMessage = "None right now.";
					if ( k != 0 ) {
						sMessage = GetFullNameOfCourse ( k, userHash, responseBodyArrayList );
					}
					if ( sMessage.StartsWith ("---:")) sMessage = "";
					displayHtmlLeftRightElementInfo ( "Course", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Redirect on logon failure", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LOGON_FORM_USER_NAME_FIELD ) {
					displayHtmlLeftRightElementInfo ( "User Name Field Length", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_LOGON_FORM_PASSWORD_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Password Field Length", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_FIELD_MISSING_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect if required field missing", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_EMAIL_TAKEN_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect if e-mail taken", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_USERNAME_TAKEN_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect if username taken", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_PASSWORD_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect if password fields do not match", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_BAD_EMAIL_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect if e-mail has bad syntax", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_BEFORE_EMAIL_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect for confirming e-mail explanation", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_DURING_EMAIL_VERIFICATION ) {
					// The confirming e-mail keeps its subject and from-address in sArg4 as values
					// 1 and 2, with the text before and after the link in sArg1 and sArg2.
					String sSubject = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					String sFromAddress = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Subject of confirming e-mail", sSubject, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "From address", sFromAddress, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Intro (up to the link)", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Conclusion (after the link)", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TICKET_OFFICE_AFTER_EMAIL_REDIRECT ) {
					displayHtmlLeftRightElementInfo ( "Redirect for after e-mail logon prompt", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DATE_DISPLAY_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Data Table Name", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name of Date Field to Display", sArg1, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DATE_EDIT_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Name of Date Field to Edit", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Data Table Name", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_DATE_ENTRY_FIELD ) {
					displayHtmlLeftRightElementInfo ( "Entry Data Table", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Name of Field to Enter", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Seed Field", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_PHRASE ) {
					displayHtmlLeftRightElementInfo ( "Search Field Height", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Search Field Width", k.ToString(), userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_AND ) {
					displayHtmlLeftRightElementInfo ( "AND Width", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Max Characters", k.ToString(), userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_NOT ) {
					displayHtmlLeftRightElementInfo ( "NOT Width", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Max Characters", k.ToString(), userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_IN ) {
					displayHtmlLeftRightElementInfo ( "Column Name to search in", sArg1, userHash, responseBodyArrayList );
					String sDataTable = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					displayHtmlLeftRightElementInfo ( "Data Table to search in", sDataTable, userHash, responseBodyArrayList );
					String sJoinFormField = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Column Name to join on", sJoinFormField, userHash, responseBodyArrayList );
					String sJoinTable = GetValueFromDoubleTildeComboValue ( sArg4, 3 );
					displayHtmlLeftRightElementInfo ( "Data Table to join on", sJoinTable, userHash, responseBodyArrayList );
					sMessage = "Serf Default Database";
					if ( k != 0 ) {
						sMessage = GetDataSourceTitle ( k, userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Data Source", sMessage, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_IN_CHECKBOX ) {
					displayHtmlLeftRightElementInfo ( "Column Name to search in", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Data Table to search in", sArg4, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Label", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_SEARCH_BUTTON ) {
					displayHtmlLeftRightElementInfo ( "Button Label", sArg1, userHash, responseBodyArrayList );
					if ( sArg2 != null && sArg2.Trim().Length > 0 ) {
						displayHtmlLeftRightElementInfo ( "Branch", sArg2, userHash, responseBodyArrayList );
					} else {
						displayHtmlLeftRightElementInfo ( "Branch", "This button has no branch.", userHash, responseBodyArrayList );
					}
					displayHtmlLeftRightElementInfo ( "Branch Parameters", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_RETRIEVE_SEARCH_RESULTS ) {
					// The search results table name is fixed as SerfSearchResults rather than read
					// from the element.
					displayHtmlLeftRightElementInfo ( "Search Results Table Name", "SerfSearchResults", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_REMOVE_DUPLICATE_HITS ) {
					displayHtmlLeftRightElementInfo ( "Duplicate hits unique column", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Table containing this column", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_TRANSPARENT_SPACER ) {
					displayHtmlLeftRightElementInfo ( "Transparent Spacer Width", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Transparent Spacer Height", k.ToString(), userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_BRANCH_ON_CONDITION ) {
					displayHtmlLeftRightElementInfo ( "Branch On Condition Field to be Tested", sArg1, userHash, responseBodyArrayList );
					// Condition elements read k as 1 for Equals and 2 for Not Equal, and other
					// values leave the operator blank. The branch element keeps its comparison
					// value and branch data in sArg4 as values 1 and 2. The do and if blocks use
					// the whole of sArg4 as the comparison value.
					sMessage = "";
					if ( k == 1 ) {
						sMessage = "Equals";
					} else if ( k == 2 ) {
						sMessage = "Not Equal";
					}
					displayHtmlLeftRightElementInfo ( "Comparison Operator", sMessage, userHash, responseBodyArrayList );
					String sValueToTestAgainst = GetValueFromDoubleTildeComboValue ( sArg4, 1 );
					displayHtmlLeftRightElementInfo ( "Value to be Tested Against", sValueToTestAgainst, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Conditional Branch Location", sArg2, userHash, responseBodyArrayList );
					String sData = GetValueFromDoubleTildeComboValue ( sArg4, 2 );
					displayHtmlLeftRightElementInfo ( "Data to Accompany Branch", sData, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_BEGIN_DO_ON_CONDITION ) {
					displayHtmlLeftRightElementInfo ( "Begin Do On Condition Field to be Tested", sArg1, userHash, responseBodyArrayList );
					sMessage = "";
					if ( k == 1 ) {
						sMessage = "Equals";
					} else if ( k == 2 ) {
						sMessage = "Not Equal";
					}
					displayHtmlLeftRightElementInfo ( "Comparison Operator", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Value to be Tested Against", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_DB_END_DO_ON_CONDITION ) {
					displayHtmlLeftRightElementInfo ( "End Do Loop", "This marks the end of the do on condition of database loop.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_BEGIN_IF_BLOCK ) {
					displayHtmlLeftRightElementInfo ( "Begin If Block Variable to be Tested", sArg1, userHash, responseBodyArrayList );
					sMessage = "";
					if ( k == 1 ) {
						sMessage = "Equals";
					} else if ( k == 2 ) {
						sMessage = "Not Equal";
					}
					displayHtmlLeftRightElementInfo ( "Comparison Operator", sMessage, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Value to be Tested Against", sArg4, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_END_IF_BLOCK ) {
					displayHtmlLeftRightElementInfo ( "End If Block", "This marks the end of an if block of conditional elements.", userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_VARIABLE_ASSIGN_VALUE ) {
					displayHtmlLeftRightElementInfo ( "Name of Variable", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "Value to Assign", sArg2, userHash, responseBodyArrayList );
				} else if ( j == c.ELEMENT_XML_XSL_TRANSFORM ) {
					displayHtmlLeftRightElementInfo ( "XML Source", sArg1, userHash, responseBodyArrayList );
					displayHtmlLeftRightElementInfo ( "XSLT Source", sArg2, userHash, responseBodyArrayList );
				}
				//
				ConcludeHtmlTable ( responseBodyArrayList, true );
				// The details table and the block div close here so that the next element starts a
				// fresh block.
				ConcludeHtmlDiv ( "item_editor_element_block", responseBodyArrayList );
			}
			//
			// footer - replicate edit item control
			sWidth = "" + iWidth;
			// The footer repeats the edit controls in a 600-pixel outer table around an inner
			// table that uses the user's border and padding.
			BeginHtmlSizedTable ( true, 1, 0, 7, 0, sWidth, "", "", responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( responseBodyArrayList, 2, 2, "", null );
			// The inner width is narrowed by four times the cell padding: a padding of 2 gives
			// 592, and a padding of 0 leaves 600.
			sWidth = "" + ( iWidth - iCellPadding*4 );
			BeginHtmlSizedTable ( true, iBorder, 0, iCellPadding, 0, sWidth, "dddddd", "", responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( responseBodyArrayList, 2, 1, null, null );
			//
			appendHtmlEditItemControls ( iItemID, j2 + 1, sEventID,
				sReturnToSyllabusID, sReturnToPoolID, sReturnToPoolPosition, sReturnToModuleID, 
				sReturnToPosition, c.sMyIPAddress, sCommandValue, userHash, responseBodyArrayList );
			//
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			ConcludeHtmlTable ( responseBodyArrayList, true );
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			// This last conclusion closes the footer's outer table; the two before it close that
			// table's cell and row, after the inner table was closed.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			//
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );
			// display item in a decorative frame
			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
			// The item is rendered in edit display mode inside a decorative frame below the
			// element list, so the author sees what the current elements produce.
			HtmlDisplayItem ( sItemID, c.DISPLAYforITEM_EDIT, 0, 0, sEventID, sItemID, 
				sReturnToSyllabusID, "", "", "", "", "", userHash, responseBodyArrayList );
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			//
			AppendHtmlTransparentSpacer ( 12, userHash, responseBodyArrayList );
			// The bottom links are rebuilt with the same rules used above the element list, so
			// both sets offer the same pool, delete, syllabus and index links.
			sMessage = "";
			if ( ( sReturnToPoolID != null ) && ( sReturnToPoolID.Trim().CompareTo ("") != 0 ) &&
					 ( sReturnToPoolID.CompareTo ("0" ) != 0 ) ) {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + iErrorPosition + "." + sReturnToPoolIDAttr +
					"." + sReturnToModuleIDAttr + "." + sReturnToPositionAttr + "." + sEventIDAttr + "." +
					sReturnToSyllabusIDAttr + "\">Return to the Pool Editor</a> | ";
			}
			// As above, only a positive iErrorPosition, which comes from a pool position, yields
			// the pool-style delete link.
			if ( iErrorPosition > 0 ) {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteItem>" + iErrorPosition +
					"." + sReturnToPoolIDAttr + "." + sReturnToModuleIDAttr + "." + sReturnToPositionAttr +
					"." + sEventIDAttr + "." + sReturnToSyllabusIDAttr + "\">Delete an Item</a>";
			} else {
				sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteItem:" +
					iChildSyllabusPosition + "." + sEventIDAttr + "." + sReturnToSyllabusIDAttr +
					"\">Delete an Item</a>";
			}
			if ( sReturnToSyllabusID != null ) {
				sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + 
					iChildSyllabusPosition + "\">Return to the Syllabus</a>";
			}
			sMessage += "<br><a href=\"" + c.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a>";
			sMessage += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
			BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
			// The links sit in their own frame, followed by a break and a spacer before the
			// closing options.
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			//
			AppendHtmlBreak ( responseBodyArrayList );
			//
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );
			// The page ends with the option links produced by
			// AppendHtmlOptionsForUserTypeAndLevel, and c.bCenteringDueToSidebar is passed to it
			// as given.
			AppendHtmlOptionsForUserTypeAndLevel ( true, true, userHash,
				c.bCenteringDueToSidebar, responseBodyArrayList );
			//
		}//end of main
	}  // end of subclass
}
