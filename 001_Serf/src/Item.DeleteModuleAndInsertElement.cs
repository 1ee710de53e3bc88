/*
 * Handles two authoring requests: deleting an exam, strand, survey or self-assessment module, and
 * inserting one element into an item at a chosen position. Both read their inputs from the
 * HttpRequest kept in userHash, check edit rights on the current syllabus before writing, and
 * report through HTML appended to responseBodyArrayList. Deletion is refused while any Events row
 * still points at the module; otherwise the ModuleIndex row is blanked and the Modules rows are
 * deleted. Insertion loads the item's rows into parallel lists, deletes them, writes the rows
 * above the target back in place and the rest one position lower, then inserts the new element
 * into the freed slot. insertSpecificElement gathers the form fields, calls
 * doHeartOfInsertSpecificElement, and then redisplays the item editor.
 */
using System;
using System.Collections;
using System.Web;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Serf
{
	public partial class Item : Utility
	{
		/// <summary>
		/// Stops at the first failed check, in this order: malformed module id, missing edit
		/// rights, module still used by an event, failed ModuleIndex update. Only after all of
		/// these pass are the Modules rows deleted.
		/// </summary>
		public void deleteModule(int iModuleType, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSyllabus_id = (int)userHash["ID"];
			int iCourse = (int)userHash["Course"];
			bool bJustReturnToEvent = false;
			bool bJustReturnToModuleAfter = false;
			// Exam wording is the default. The module-type checks below replace it for strand,
			// survey and self-assessment, and these labels appear in every heading and message
			// this method writes.
			string sRadioModuleKeyword = "Exam";
			string sRadioModuleKeywordLowerCase = "exam";
			if(iModuleType == c.MODULE_TYPE_STRAND)
			{
				sRadioModuleKeyword = "Strand";
				sRadioModuleKeywordLowerCase = "strand";
			}
			else if(iModuleType == c.MODULE_TYPE_SURVEY)
			{
				sRadioModuleKeyword = "Survey";
				sRadioModuleKeywordLowerCase = "survey";
			}
			if(iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				sRadioModuleKeyword = "Self-assessment";
				sRadioModuleKeywordLowerCase = "self-assessment";
			}
			ArrayList headingsArrayList = new ArrayList();
			ArrayList idsArrayList = new ArrayList();
			// Only DeleteModuleID picks the module to delete. ReturnToModuleID, EventID and
			// SyllabusID are used only to build the return links and to find the syllabus
			// position.
			HttpRequest httpReq = (System.Web.HttpRequest)userHash["HttpRequest"];
			string sQuestionID = httpReq["DeleteModuleID"];
			string sReturnToModuleID = httpReq["ReturnToModuleID"];
			string sSyllabusPosition = httpReq["SyllabusPosition"];
			string sEventID = httpReq["EventID"];
			string sSyllabusID = httpReq["SyllabusID"];

			int iModuleIDToDelete;
			// The parse only validates the id. The SQL below uses the original string sQuestionID,
			// so an id such as "12" is accepted and "12a" or "" is rejected here, before any
			// rights check runs.
			if(sQuestionID == null || sQuestionID.ToString().CompareTo("") == 0
				|| Int32.TryParse(sQuestionID, out iModuleIDToDelete) == false)
			{
				AppendHtmlTotalFeedbackMessage(sRadioModuleKeyword + " Not Deleted", "The " + sRadioModuleKeywordLowerCase + " module cannot be deleted because required entries were invalid.", "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Do we have the right to edit this syllabus?
			Syllabus syllabusObj = new Syllabus();
			if(syllabusObj.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
			{
				return;
			}
		
			// Exactly one of the two flags is set. A blank ReturnToModuleID means the links offer
			// only the syllabus; any other value adds a link back to that module's editor.
			if(sReturnToModuleID.Trim().Length == 0)
			{
				bJustReturnToEvent = true;
			}
			else
			{
				bJustReturnToModuleAfter = true;
			}
			
			string sSql = "";
			int returnVal = 0;

			string sReturnLink = "";
			string sReturnBakwordLink = "";

			int iSyllabusPosition;
			// Both ids go through Convert.ToInt32, so they must be numeric. The position found is
			// reduced by up to two but never below zero: 5 becomes 3, 1 becomes 0, and 0 stays 0.
			// The result is the position at which the syllabus editor opens.
			iSyllabusPosition = WhatSyllabusPositionIsThisEventID(Convert.ToInt32(sSyllabusID), Convert.ToInt32(sEventID), userHash, responseBodyArrayList);
			if(iSyllabusPosition > 0) { iSyllabusPosition--; }
			if(iSyllabusPosition > 0) { iSyllabusPosition--; }
			string sSyllabusReturnToPosition = iSyllabusPosition.ToString();

			// Make the forward link
			if(bJustReturnToEvent == true)
			{
				sReturnLink = "" + 
								"<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + sSyllabusReturnToPosition + 
								"\">Return to the Syllabus</a>";
			}
			else if(bJustReturnToModuleAfter == true)
			{
				// The module editor link joins the event id, module id and syllabus id with dots
				// after "EditModule>", and each part is HTML-encoded. For example, event 7, module
				// 12 and syllabus 3 give "EditModule>7.12.3".
				sReturnLink = "" + 
								"<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>" + 
								HttpUtility.HtmlEncode(sEventID) +
									"." + HttpUtility.HtmlEncode(sReturnToModuleID) +
										"." + HttpUtility.HtmlEncode(sSyllabusID) +
							"\">Return to the " + sRadioModuleKeywordLowerCase + 
								"</a>" +
								" | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + sSyllabusReturnToPosition + 
								"\">Return to the Syllabus</a>";
			}
		
			// Make the backward link
			if(bJustReturnToEvent == true)
			{
				sReturnBakwordLink = "" + 
								"<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + sSyllabusReturnToPosition + 
								"\">return to the syllabus</a>,";
			}
			else if(bJustReturnToModuleAfter == true)
			{
				sReturnBakwordLink = "" + 
								"return to the <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>" + 
								HttpUtility.HtmlEncode(sEventID) +
									"." + HttpUtility.HtmlEncode(sReturnToModuleID) +
										"." + HttpUtility.HtmlEncode(sSyllabusID) +
								"\">" + 
								sRadioModuleKeyword + 
								" editor</a>," +
								" return to the <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + sSyllabusReturnToPosition +
								"\">Syllabus</a>,";
			}

			// First, find out what syllabi use this module, and if any do, don't delete it.
			ArrayList syllabi = new ArrayList();
			int iThisSyllabusIDHere;
			string sMatchCrit = "";

			// Finds every event that holds this module id in its Heading column and whose type
			// code matches the module type. Each code is chosen by the if-chain below, so an exam
			// and a strand with the same id are counted separately.
			sSql = "select SyllabusID from Events where Heading = '" + sQuestionID + "' and type = ";
			if(iModuleType == c.MODULE_TYPE_EXAM)
			{
				sSql += "19";
			}
			else if(iModuleType == c.MODULE_TYPE_STRAND)
			{
				sSql += "20";
			}
			else if(iModuleType == c.MODULE_TYPE_SURVEY)
			{
				sSql += "28";
			}
			else if(iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				sSql += "29";
			}
			iThisSyllabusIDHere = -1;
			SqlDataReader rdr = SubmitSqlExecuteReader(sSql, true, userHash);
			// A null reader ends the request at once. This method adds no message of its own in
			// that case.
			if(rdr == null) { return; }
			while (rdr.Read())
			{
				iThisSyllabusIDHere = (int)rdr["SyllabusID"];
				syllabi.Add(iThisSyllabusIDHere);
			}
			rdr.Close();

			// Deletion is refused if even one event uses the module. The listing writes one title
			// per event row, so a syllabus that holds the module twice is listed twice. Nothing in
			// the database is changed on this path.
			if(syllabi.Count > 0)
			{
				AppendHtmlHeading(sRadioModuleKeyword + " Is In Use", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may not delete this " + sRadioModuleKeywordLowerCase + " because it is being used in the following syllabi:", true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				for(int i = 0; i < syllabi.Count; i++)
				{
					iThisSyllabusIDHere = (int)syllabi[i];
					sMatchCrit = GetSyllabusTitle(iThisSyllabusIDHere.ToString(), userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMatchCrit, true, responseBodyArrayList);
				}
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You need to delete every syllabus event that uses", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "this " + sRadioModuleKeywordLowerCase + " before you can delete the " + sRadioModuleKeywordLowerCase + ".", true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sReturnLink, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// The ModuleIndex row is not removed; its owner, creation time and title are cleared.
			// If zero rows are affected, for example because the id does not exist, the method
			// stops before deleting any Modules rows.
			sSql = "update ModuleIndex set OwnerID = 0, TimeCreated = '', Title = '' where ModuleID = " + sQuestionID ;
			returnVal = 0;
			returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (returnVal == 0)
			{
				AppendHtmlTotalFeedbackMessage(sRadioModuleKeyword + " Not Deleted", "The " + sRadioModuleKeywordLowerCase + " could not be deleted due to a system problem.", "Please inform your system administrator about this.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// The row count from this delete is not checked. The success message follows even when
			// no Modules rows matched the id.
			sSql = "delete from Modules where ModuleID = " + sQuestionID;
			returnVal = 0;
			returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);
	
			// The forward link is rebuilt for the success message. It now points to the module
			// menu and the syllabus, because the module editor link would lead to a module that no
			// longer exists.
			sReturnLink = 	"work on a <a href=\"" + c.sMyIPAddress + "/Default.aspx?AuthorModuleMenu" + "\">different module</a>," + 
							" return to the <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + sSyllabusReturnToPosition +
							"\">Syllabus</a>," + "";

			AppendHtmlTotalFeedbackMessage(sRadioModuleKeyword + " Deleted", "The " + sRadioModuleKeywordLowerCase + " has been deleted." + "  Now you may", sReturnLink, "or scroll down for other options.", "", userHash, responseBodyArrayList);
		}



		/// <summary>
		/// Takes the fields straight from the request with no validation of its own; the checks
		/// happen in doHeartOfInsertSpecificElement. editItem runs afterwards on every path, so any
		/// failure message appears above the item editor.
		/// </summary>
		public void insertSpecificElement(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest httpReq = (System.Web.HttpRequest)userHash["HttpRequest"];

			string sText = httpReq["Text"];
			string sShuffle = httpReq["Shuffle"];
			string sFeedback = httpReq["Feedback"];

			string sWrongback = httpReq["Wrongback"];
			// In this context, wrongback holds only the first wrongback.
			string sWrongback2 = httpReq["Wrongback2"];
			// Wrongback2 to Wrongback6 are appended only when present, each preceded by "~~|~~",
			// so absent fields leave no empty slot. For example, Wrongback "a", Wrongback2 "b" and
			// Wrongback4 "d" give "a~~|~~b~~|~~d". A null Wrongback with Wrongback2 "b" gives
			// "~~|~~b", because concatenating null yields an empty string.
			if(sWrongback2 != null)
			{
				sWrongback = sWrongback + "~~|~~" + sWrongback2;
			}
			string sWrongback3 = httpReq["Wrongback3"];
			if(sWrongback3 != null)
			{
				sWrongback = sWrongback + "~~|~~" + sWrongback3;
			}
			string sWrongback4 = httpReq["Wrongback4"];
			if(sWrongback4 != null)
			{
				sWrongback = sWrongback + "~~|~~" + sWrongback4;
			}
			string sWrongback5 = httpReq["Wrongback5"];
			if(sWrongback5 != null)
			{
				sWrongback = sWrongback + "~~|~~" + sWrongback5;
			}
			string sWrongback6 = httpReq["Wrongback6"];
			if(sWrongback6 != null)
			{
				sWrongback = sWrongback + "~~|~~" + sWrongback6;
			}

			string sParameter = httpReq["Parameter"];
			string sItemID = httpReq["ItemID"];
			string sPosition = httpReq["Position"];
			string sEventID = httpReq["EventID"];
			string sSyllabusID = httpReq["SyllabusID"];
			
			string sPoolID = httpReq["PoolID"];
			string sPoolPosition = httpReq["PoolPosition"];

			string sModuleID = httpReq["ModuleID"];
			string sReturnPosition = httpReq["ReturnPosition"];

			// Passes false for color conversion, so a hexadecimal shuffle sent from this form is
			// not converted and must already be a decimal integer.
			doHeartOfInsertSpecificElement(sText, sShuffle, sFeedback, sWrongback, sParameter, false, 
				sItemID, sPosition, sEventID, sSyllabusID, 
					sPoolID, sPoolPosition, sModuleID, sReturnPosition, 
						userHash, responseBodyArrayList);

			editItem(sEventID, sItemID, sPosition, sSyllabusID,
					 sPoolID, sPoolPosition, sModuleID, sReturnPosition,
					 userHash, responseBodyArrayList);
		}



		/// <summary>
		/// Rewrites every row of the item so that the new element takes position sPosition and the
		/// rows from there onward move down by one. Long texts are kept in a separate long-string
		/// table keyed by item, position and type, so moving a row also moves its long strings.
		/// </summary>
		public void doHeartOfInsertSpecificElement(
			string			sText, 
			string			sShuffle, 
			string			sFeedback, 
			string			sWrongback,
			string			sParameter,
			bool			bNeedToConvertColorParm,
			string			sItemID, 
			string			sPosition, 
			string			sEventID, 
			string			sSyllabusID,						

			string			sPoolID, 
			string			sPoolPosition,
			string			sModuleID,
			string			sReturnPosition,
				Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iCheckedNumber;
			// Requires non-null text, integer ItemID and Parameter, and a non-empty Position.
			// Position is not parsed here, and the Convert.ToInt32 further down throws if it is
			// not numeric.
			if(   sText == null || sParameter == null || sParameter.ToString().CompareTo("") == 0
				   || sItemID == null || sItemID.ToString().CompareTo("") == 0
				   || sPosition == null || sPosition.ToString().CompareTo("") == 0
				   || Int32.TryParse(sItemID, out iCheckedNumber) == false
				   || Int32.TryParse(sParameter, out iCheckedNumber) == false)
			{
				AppendHtmlTotalFeedbackMessage(
					"Specific Element Not Inserted",
					"The element was not inserted because required entries were invalid.",
					"Click your browser's Back button to return to the previous screen,",
					"and check to see if you left a required field blank.",
					"", userHash, responseBodyArrayList);
				return;
			}

			// Handle all cases of blank text
			if(sText.ToString().CompareTo("") == 0
			&& sParameter.ToString().CompareTo("11") != 0
			&& sParameter.ToString().CompareTo(c.ELEMENT_LOGON_FORM_USER_NAME_FIELD.ToString()) != 0
			&& sParameter.ToString().CompareTo(c.ELEMENT_LOGON_FORM_PASSWORD_FIELD.ToString()) != 0
			&& sParameter.ToString().CompareTo(c.ELEMENT_DB_BEGIN_SEQUENCER.ToString()) != 0

			)
			{
				AppendHtmlTotalFeedbackMessage(
					"Specific Element Not Inserted",
					"The element was not inserted because required entries were invalid.",
					"Click your browser's Back button to return to the previous screen,",
					"and check to see if you left a required field blank.",
					"", userHash, responseBodyArrayList);
				return;
			}
		

			// Handle other types of blank text
			if(sShuffle != null &&
				sParameter != null && sShuffle.Trim().CompareTo("") == 0 &&
				sParameter.CompareTo("23") == 0)
			{
				AppendHtmlTotalFeedbackMessage(
					"Notch Not Inserted",
					"You did not say whether this notch",
					"is considered correct or incorrect.",
					"Click your browser's Back button",
					"to correct this problem.",
					userHash, responseBodyArrayList);
				return;
			}


			// Do we have the right to edit this syllabus?
			Syllabus syllabusObj = new Syllabus();
			// The rights check runs after the field checks, so malformed input gets a field error
			// whatever the user's rights are.
			if(syllabusObj.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false)
			{
				return;
			}


			string sSql = "";
			int returnVal = 0;


			
			// Parallel lists that collectItemEntriesIntoArrayLists fills from the item's current
			// rows. The code below treats index k in each list as the row at position k+1.
			ArrayList sParameters = new ArrayList();
			ArrayList sTexts = new ArrayList();
			ArrayList cQRs = new ArrayList();
			ArrayList sShuffles = new ArrayList();
			ArrayList sFeedbacks = new ArrayList();
			ArrayList sWrongbacks = new ArrayList();

			// All elements of this item are deleted and then reinserted,
			// with those at or beneath this position moved down one notch.

			string sVerboseErrorMessage = "";
			// A blank ItemID is only written to the Application event log under the source "Serf";
			// processing continues.
			if(sItemID == null || sItemID.Trim().Length == 0)
			{
				sVerboseErrorMessage = "ItemID is null in doHeartOfInsertSpecificElement().";
				WriteMessageToEventLog(
													"Serf", 
														"Application", 
															sVerboseErrorMessage, 
																EventLogEntryType.Error, 
																	c.EVENT_LOG_null_itemID);
			}
			collectItemEntriesIntoArrayLists(sItemID, sParameters, sTexts, cQRs, 
				sShuffles, sFeedbacks, sWrongbacks, userHash, responseBodyArrayList);

			// Every row of the item is removed here and rebuilt from the lists, which is why the
			// lists must be collected before this delete.
			sSql = "delete from Items where ItemID = " + sItemID;


			returnVal = 0;
			returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);

			
			string sErrorMessage = "";
			string sPathFor_item_SegmentBackReferencesFile = "";

			sPathFor_item_SegmentBackReferencesFile += c.sSerfTextDirectory;


			// Reinsert the existing elements, pushing back the ones at or beneath this position.
			int i = 1;
			// The 1-based position the new element is meant to take.
			int iPosition = Convert.ToInt32(sPosition);
			int iParameter = -1;
			String sThisText = "";
			int iShuffle = -1;
			String sThisFeedback = "";
			String sThisWrongback = "";

			// Reinsert the records above this position unchanged.
			int iSavePosition = -1;
			bool bWeAreAboveThisPosition = false;
			// When the target is position 1 or lower, no row lies above it. The loop is skipped
			// and i stays 1.
			if(iPosition < 2)   // Meaning if iPosition == 1)
			{
				bWeAreAboveThisPosition = true;
			}
			// Writes rows 1 to iPosition-1 back at their own positions, and stops early if the
			// lists run out. With five rows and target 3, rows 1 and 2 are rewritten and i ends at
			// 3. With five rows and target 9, all five are rewritten and i ends at 6, so the new
			// element is appended at 6.
			while(bWeAreAboveThisPosition == false)
			{

				if(i - 1 >= sParameters.Count)
				{
					bWeAreAboveThisPosition = true;
				}
				else
				{
					iParameter = (int)sParameters[i - 1];
					sThisText = (String)sTexts[i - 1];
					iShuffle = (int)sShuffles[i - 1];
					sThisFeedback = (String)sFeedbacks[i - 1];
					if(sThisFeedback == null) { sThisFeedback = ""; }
					sThisWrongback = (String)sWrongbacks[i - 1];
					if (sThisWrongback == null) { sThisWrongback = ""; }


					// The column order is item id, parameter, text, position, shuffle, feedback,
					// wrongback. Positions are unchanged, so any "~~file~~" references in these
					// rows still point to the correct long-string entries.
					sSql = "insert into Items values (" + 
						sItemID + ", " + 
						iParameter + ", '" + 
						ConvertCriticalCharsToHtmlHexCodes(sThisText) + "', " + 
						i + ", " + 
						iShuffle + ", '" + 
						ConvertCriticalCharsToHtmlHexCodes(sThisFeedback) + "', '" + 
						ConvertCriticalCharsToHtmlHexCodes(sThisWrongback) + "')";

					returnVal = 0;
					returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);
					if (returnVal == 0)
					{
						AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
						return;
					}

					i++;
					if(i >= iPosition)
					{
						bWeAreAboveThisPosition = true;
					}
				}
			}// End reinserting items above this position

		

			// iSaveI is both the position the new element will take and the lowest position that
			// gets shifted.
			int iSaveI = i;

			// Shift positions of the records down one in only the records at or beneath this position.
			for(i = sParameters.Count; i >= iSaveI; i--)
			{
				iParameter = (int)sParameters[i - 1];
				sThisText = (String)sTexts[i - 1];
				iShuffle = (int)sShuffles[i - 1];
				sThisFeedback = (String)sFeedbacks[i - 1];
				if(sThisFeedback == null) { sThisFeedback = ""; }
				sThisWrongback = (String)sWrongbacks[i - 1];
				if(sThisWrongback == null) { sThisWrongback = ""; }



				// A text starting with the eight-character "~~file~~" prefix is a reference to the
				// long-string table. The part after the prefix is used to read the content, the
				// entry at type 1 and position i is deleted, and the content is stored again at
				// i+1. The reference is then renamed to match, for example
				// "TestItem42Position5Type1.txt" for item 42. A failed store only adds a message;
				// the loop continues.
				if(sThisText.StartsWith("~~file~~"))
				{
					sErrorMessage = GetSegmentsFromLongStringIntoString(sThisText.Substring(8), false, userHash, responseBodyArrayList);

					DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), i, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
					iSavePosition = i + 1;
					if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sErrorMessage), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
						iSavePosition, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
					{
						AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					}

					sPathFor_item_SegmentBackReferencesFile = "TestItem" + sItemID + "Position" + iSavePosition + "Type1.txt";
					sThisText = "~~file~~" + sPathFor_item_SegmentBackReferencesFile;
				}// End processing for type1

				// The same relocation for feedback, stored under type 2.
				if(sThisFeedback.StartsWith("~~file~~"))
				{
					sErrorMessage = GetSegmentsFromLongStringIntoString(sThisFeedback.Substring(8), false, userHash, responseBodyArrayList);

					DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), i, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
					iSavePosition = i + 1;
					if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sErrorMessage), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
						iSavePosition, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
					{
						AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					}

					sPathFor_item_SegmentBackReferencesFile = "TestItem" + sItemID + "Position" + iSavePosition + "Type2.txt";
					sThisFeedback = "~~file~~" + sPathFor_item_SegmentBackReferencesFile;
				}// End processing for type2

				// The same relocation for wrongback, stored under type 3.
				if(sThisWrongback.StartsWith("~~file~~"))
				{
					sErrorMessage = GetSegmentsFromLongStringIntoString(sThisWrongback.Substring(8), false, userHash, responseBodyArrayList);

					DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), i, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
					iSavePosition = i + 1;
					if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sErrorMessage), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
						iSavePosition, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
					{
						AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					}

					sPathFor_item_SegmentBackReferencesFile = "TestItem" + sItemID + "Position" + iSavePosition + "Type3.txt";
					sThisWrongback = "~~file~~" + sPathFor_item_SegmentBackReferencesFile;
				}// End processing for type3


				// The shifted row is written at i+1, with text, feedback and wrongback already
				// pointing at their relocated long strings where needed.
				sSql = "insert into Items values (" + 
					sItemID + ", " + 
					iParameter + ", '" + 
					ConvertCriticalCharsToHtmlHexCodes(sThisText) + "', " + 
					(i + 1) + ", " + 
					iShuffle + ", '" + 
					ConvertCriticalCharsToHtmlHexCodes(sThisFeedback) + "', '" + 
					ConvertCriticalCharsToHtmlHexCodes(sThisWrongback) + "')";


				returnVal = 0;
				returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);
				if (returnVal == 0)
				{
					AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
					return;
				}
			}// End pushing down items already in the database


			//
			// Handle the new item itself.
			//
			sVerboseErrorMessage = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
			// VerifyHtmlInString returns null when the text passes; any other value is the error
			// message shown to the user.
			if(sVerboseErrorMessage != null)
			{
				//Notify of failure with the processed string
				AppendHtmlTotalFeedbackMessage(
					"Element Not Inserted",
					"The element was not inserted because the text contains a syntax error.",
					"The error message reads as follows:",
					sVerboseErrorMessage,
					"Please press your browser's Back button and correct this error.",
					userHash, responseBodyArrayList);
				return;
			}

			// Text longer than 252 characters goes into the long-string table under type 1 at
			// position iSaveI, and the row stores only a reference to it. For item 42 at position
			// 3, the reference is "~~file~~TestItem42Position3Type1.txt". Any entry already at
			// that slot is deleted first.
			if(sText.Length > 252)
			{
				DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), iSaveI, 
					1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
				if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
					iSaveI, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
				{
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				sText = "~~file~~" + "TestItem" + sItemID + "Position" + iSaveI + "Type1.txt";
			}

			sVerboseErrorMessage = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
			if(sVerboseErrorMessage != null)
			{
				//Notify of failure with the processed string
				AppendHtmlTotalFeedbackMessage(
					"Element Not Inserted",
					"The element was not inserted because the text contains a syntax error.",
					"The error message reads as follows:",
					sVerboseErrorMessage,
					"Please press your browser's Back button and correct this error.",
					userHash, responseBodyArrayList);
				return;
			}

			// Feedback follows the same rule as the text, stored under type 2.
			if(sFeedback.Length > 252)
			{
				DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), iSaveI, 
					2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
				if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sFeedback), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
					iSaveI, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
				{
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				sFeedback = "~~file~~" + "TestItem" + sItemID + "Position" + iSaveI + "Type2.txt";
			}

			sVerboseErrorMessage = VerifyHtmlInString(sWrongback, userHash, responseBodyArrayList);
			if(sVerboseErrorMessage != null)
			{
				//Notify of failure with the processed string
				AppendHtmlTotalFeedbackMessage(
					"Element Not Inserted",
					"The element was not inserted because the text contains a syntax error.",
					"The error message reads as follows:",
					sVerboseErrorMessage,
					"Please press your browser's Back button and correct this error.",
					userHash, responseBodyArrayList);
				return;
			}

			// Wrongback follows the same rule, stored under type 3.
			if(sWrongback.Length > 252)
			{
				DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(sItemID), iSaveI, 
					3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
				if(PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sWrongback), c.ITEMSTRINGS, Convert.ToInt32(sItemID), 
					iSaveI, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList) == false)
				{
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				sWrongback = "~~file~~" + "TestItem" + sItemID + "Position" + iSaveI + "Type3.txt";
			}

			// For parameter "38", a shuffle other than "-1" is read as hexadecimal and stored as
			// decimal, but only when bNeedToConvertColorParm is true. For example, "FF0000"
			// becomes "16711680".
			if(sParameter.Equals("38") == true && 
				sShuffle.Equals("-1") == false)
			{
				// Its shuffle might need to be COLOR CONVERTED
				if(bNeedToConvertColorParm == true)
				{
					int iNeedsConversion = Convert.ToInt32(sShuffle, 16);
					sShuffle = "" + iNeedsConversion;
				}
			}

			// The shuffle must parse as an integer because it is placed into the SQL without
			// quotes.
			if(Int32.TryParse(sShuffle, out iCheckedNumber) == false)
			{
				AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
				return;
			}


			//
			// Now actually do the work of the insert
			//
			sSql = "insert into Items values (" + 
				sItemID + ", " + 
				sParameter + ", '" + 
				ConvertCriticalCharsToHtmlHexCodes(sText.ToString()) + "', " + 
				iSaveI + ", " + 
				sShuffle + ", '" + 
				ConvertCriticalCharsToHtmlHexCodes(sFeedback.ToString()) + "', '" + 
				ConvertCriticalCharsToHtmlHexCodes(sWrongback.ToString()) + "')";


			// The new element is inserted at iSaveI, the slot the shifting loop left free.
			// Parameter and shuffle are inserted as the strings received, and the text fields go
			// through ConvertCriticalCharsToHtmlHexCodes.
			returnVal = 0;
			returnVal = SubmitSQLExecuteNonQuery(sSql, userHash);
			if (returnVal == 0)
			{
				AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Passes the target position minus one as a string, for example "2" for target 3.
			string sModuleBeingSortedAtPosition = "" + (iPosition - 1);
			renumberPositionValuesOfDiagnosticElements(
				sItemID, sModuleBeingSortedAtPosition, 1, userHash, responseBodyArrayList);

		}


	} // End class Item  
}// End namespace
