/*
 * Renders the screens for editing and deleting diagnoses and saves edits to the Diagnoses table.
 * displayEditDiagnosisForm and displayDeleteDiagnosisForm parse a
 * ModuleID.Position.EventID.SyllabusID suffix from userHash["Command"]. Each offers a dropdown of
 * diagnoses owned by the user or by the current course's instructors. displayEditThisDiagnosisForm
 * fills an edit form from the getDiagnosis* lookups, and editDiagnosis validates the posted
 * values, checks ownership, moves long feedback into the long-string table and updates the row.
 * The four context values travel in hidden fields so every page can rebuild its return links, and
 * all output is appended to responseBodyArrayList, with errors ending in a feedback message and an
 * early return.
 */
using System;
using System.Web;
using System.Collections;
using System.Configuration.Provider;
using System.Data.SqlTypes;
using System.Data.SqlClient;
namespace Serf
	{
	public partial class Item : Utility
		{
		
		//#####################################EDIT A DIAGNOSIS################################
		//End point of processing for editing a diagnosis
		public void editDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
			{
			// The unboxing cast throws if userHash has no "ID" entry or it is not an int; the
			// value serves as the owner identity in the ownership query below.
			int nUserTypeID = (int) userHash["ID"];			
			string sCp;						
			// The form values read below come from the fields named in
			// displayEditThisDiagnosisForm, including its hidden DiagnosisID, ModuleID, Position,
			// EventID and SyllabusID.
			HttpRequest HttpRequest = (HttpRequest) userHash["HttpRequest"];
			
			string sTitle =						HttpRequest["Title"]; 
			string sTriggerWeight =		HttpRequest["TriggerWeight"]; 
			string sDisplayTitle =			HttpRequest["DisplayTitle"]; 
			string sFeedback =					HttpRequest["Feedback"];
			string sFormat =						HttpRequest["Format"]; 
			string sDisplayBorder =			HttpRequest["DisplayBorder"]; 
			string sDiagnosisID =				HttpRequest["DiagnosisID"];
			
			string sModuleID =					HttpRequest["ModuleID"]; 
			string sPosition =						HttpRequest["Position"]; 
			string sEventID =						HttpRequest["EventID"]; 
			string sSyllabusID =				HttpRequest["SyllabusID"]; 
			
			// Only the title is tested for blank here; the four numeric settings are checked later
			// by TryParse, and the context values are not checked at all.
			if((sTitle == null) || (sTitle.CompareTo("") == 0)) 
				{
				AppendHtmlTotalFeedbackMessage("Edit a Diagnosis", "A field was left blank on the diagnosis edit form.", "The diagnosis cannot be edited.", "", "", userHash, responseBodyArrayList);
				return;
				}
							
			// Convert.ToInt32 gives 0 for a null DiagnosisID and throws FormatException on
			// non-numeric text, so a malformed id ends the request before any database work.
			int nDiagnosisID = Convert.ToInt32(sDiagnosisID);

			//Only diagnoses offered on the edit menu to this user may be modified
			int nCourse = (int) userHash["Course"];
			// The values go in as parameters @p0 to @p3. A count above zero means the diagnosis is
			// owned by the user, by a team teacher of the current course, or by the course's
			// instructor. This is the same rule as the where clause that feeds the edit menu, so
			// both must change together. Example: diagnosis 56 owned by instructor 9 of course 12
			// passes for any user whose userHash["Course"] is 12.
			Object oOwned = SubmitSqlExecuteScalarWithParameters("Select count(*) from Diagnoses where DiagnosisID = @p0 and ((OwnerID = @p1) or OwnerID in (Select InstructorID from TeamTeaching where CourseID = @p2) or OwnerID in (Select InstructorID from Courses where CourseID = @p3))", nDiagnosisID, nUserTypeID, nCourse, nCourse);
			// A null covers an empty scalar result; zero means none of the three owner conditions
			// matched, and nothing has been deleted or written yet.
			if((oOwned == null) || (Convert.ToInt32(oOwned) == 0))
				{
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified", "An error has occurred.", "The diagnosis was not modified.", "", "", userHash, responseBodyArrayList);
				return;
				}

			// The title is encoded before it is truncated, so the 252-character cap applies to the
			// encoded text rather than to what was typed.
			string sTitle2 =  ConvertCriticalCharsToHtmlHexCodes(sTitle);
			//The title gets truncated to 252 chars
			if(sTitle2.Length > 251) 
				sTitle2 = sTitle2.Substring(0,252);

			// All four settings must parse as integers. A single missing or non-numeric value
			// abandons the edit before the long string is deleted, so the stored diagnosis stays
			// whole.
			int nTriggerWeight, nDisplayTitle, nDisplayBorder, nFormat;
			if(!int.TryParse(sTriggerWeight, out nTriggerWeight) || !int.TryParse(sDisplayTitle, out nDisplayTitle) || !int.TryParse(sDisplayBorder, out nDisplayBorder) || !int.TryParse(sFormat, out nFormat))
				{
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified", "An error has occurred.", "The diagnosis was not modified.", "", "", userHash, responseBodyArrayList);
				return;
				}
			
			//Check for html verification issues in the message entered
			string sHtmlVerification = null;
			// A feedback value that starts with the 8-character "~~file~~" marker names a text
			// file. The rest of the value is the file name, and the file's contents replace the
			// marker before verification.
			if(sFeedback.StartsWith("~~file~~"))
				{
				//retrieve the html from the len file into tring sFeedback
				sFeedback = GetSerfTextFileIntoString(sFeedback.Substring(8));
				sHtmlVerification = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
				}
			else
				sHtmlVerification = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);

			// A non-null result is the verifier's error text and is shown to the user. Returning
			// here leaves the existing long string in place, because the deletion happens only
			// after this check.
			if(sHtmlVerification != null)
				{//There is something wrong with the html
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified", "The diagnosis was not modified because the feedback contains a syntax error.", "The error message reads as follows:", sHtmlVerification, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
				}

			//Delete the feedback message in the long string table, if any:
			DeleteLongStringFromLongStringsTable(c.DIAGNOSTICSTRINGS,  nDiagnosisID, 1, -1,-1,-1,-1,-1, -1, -1, -1, -1, -1, -1, "", "",  userHash, responseBodyArrayList);

			//The first 251 characters will be stored on the database, along with a 252'nd character signaling whether or not a long string exists in the long string table:
			
			//First, escape special characters (such as apostrophes) in the string so they don't cause problems when uploading to the database:
			sFeedback = ConvertCriticalCharsToHtmlHexCodes(sFeedback);
			
			// After encoding, feedback longer than 252 characters goes into the long-string table
			// and the row keeps only a marker; 252 characters or fewer are stored inline. The
			// earlier delete of this diagnosis's type-1 long string means that shortening the
			// feedback leaves no stale entry. Example: 300 encoded characters for diagnosis 56 are
			// written to the table, and the Feedback column becomes
			// "~~file~~Diagnosis56Type1.txt".
			if(sFeedback.Length > 252)//There is a long string to store in the long string table
				{
				//Put the long string into the long strings table
				bool bSuccess = PutStringIntoLongStringsTable(sFeedback, c.DIAGNOSTICSTRINGS, Convert.ToInt32(sDiagnosisID),  1, -1,-1,-1,-1,-1, -1, -1, -1, -1, -1, -1, "", "",  userHash, responseBodyArrayList);
				// When the write fails, the method returns before the update, so the Diagnoses row
				// keeps its old Feedback. The old long string has already been removed by the
				// delete above.
				if(bSuccess == false)
					{
					AppendHtmlTotalFeedbackMessage("Edit a Diagnosis", "A problem occurred editing the diagnosis.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
					}
								
				//set the flag that says there's a long string:
				sFeedback = "~~file~~Diagnosis" +  sDiagnosisID + "Type1.txt";
				}
				
			// The four settings come from TryParse, so they are always integers. The title and
			// feedback get another ConvertCriticalCharsToHtmlHexCodes pass inside the command, on
			// top of the one each received earlier; the getters decode on the way back out.
			string sCommand;//The SQL command
			
			sCommand =   "update Diagnoses set TriggerWeight = "  +  nTriggerWeight +   ",  DisplayTitle = " +  nDisplayTitle +  ",  DisplayBorder = " + 
nDisplayBorder +  ",  Formatting = " + nFormat +  ",  Title = '"  +  ConvertCriticalCharsToHtmlHexCodes(sTitle2) +  "', Feedback = '" +  ConvertCriticalCharsToHtmlHexCodes(sFeedback) +  "' where DiagnosisID = " +    nDiagnosisID;
			
			// Zero affected rows means no row with this DiagnosisID was updated, for example
			// because it was removed after the ownership check.
			int nNumRows = SubmitSQLExecuteNonQuery(sCommand, userHash);
			if(nNumRows == 0)
				{
				AppendHtmlTotalFeedbackMessage("Diagnosis Not Modified", "An error has occurred.", "The diagnosis was not modified.", "", "", userHash, responseBodyArrayList);
				return;
				}
			else
				{					
							
				// The success page closes with edit and create links, a return link to the module
				// and, when SyllabusID was posted, a link back into the syllabus editor.
				AppendHtmlHeading("Diagnosis Modified", true, false, 2, userHash, responseBodyArrayList);	
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					
				// Diagnosis links put '>' after the command name, then the UrlEncoded values
				// joined by dots. displayEditDiagnosisForm cuts this suffix out by skipping the
				// first 14 characters and splitting on periods.
				sCp = 	"The diagnosis got modified successfully.  You may now <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" +  HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">edit</a> or ";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCp, true, responseBodyArrayList);
			
				sCp = 	"<a href=\"" +  c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" +  HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">create</a> another diagnosis, or scroll down for other options.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCp, true, responseBodyArrayList);
				
				AppendHtmlBreak(responseBodyArrayList); 
				
				// The EditModule link orders its values as EventID.ModuleID.SyllabusID, unlike the
				// diagnosis links. GetUpperCaseTypeOfModule supplies the word used in the link
				// text.
				sCp =  "<a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditModule>" +  HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList)+ "</a>";
					
				//add a link to the syllabus
				if(sSyllabusID != null)
					{
					// SyllabusID is the posted hidden value, and EventID is passed as the course
					// ID. Convert.ToInt32 throws on non-numeric text, which would stop the page
					// after the update had already succeeded.
					int nSyllabusID = Convert.ToInt32(sSyllabusID);
					int nCourseID = Convert.ToInt32(sEventID);
					// Each decrement is guarded, so the position never goes below zero. Examples:
					// a returned 5 gives EditSyllabus:3, 2 gives 0, 1 gives 0, and 0 stays 0.
					int nPosition = WhatSyllabusPositionIsThisEventID(nSyllabusID, nCourseID, userHash, responseBodyArrayList);
					if(nPosition > 0) 
						nPosition--;//Subtract one to get back to the last/top number at the next hyper click.
					if(nPosition > 0) 
						nPosition--; //An "exam" icon is inserted in the syllabus, and we don't want to click back on it.

					// The syllabus link is appended to the module link with a " | " separator, so
					// both appear in one text block.
					sCp += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + nPosition + "\">Return to the Syllabus</a>");
					}
					
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCp, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
				// The user-type options menu is appended on the success path only; each error path
				// above ends with just the feedback message.
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,  responseBodyArrayList);	
				}
			}	
			
		//Display form for editing a diagnosis (2008Oct10)
		public void displayEditDiagnosisForm(Hashtable userHash, ArrayList responseBodyArrayList)
			{  		
			// ID and Course feed the where clause of the menu, so the menu lists only diagnoses
			// this user may edit.
			int nUserTypeID = (int) userHash["ID"];	
			int nCourse = (int) userHash["Course"]; //ID of current course, as well as the active bookmark.

			string sCommand = (string) userHash["Command"];	//e.g., EditDiagnosis:56.3.12.16 //ModuleID.Position.EventID.SyllabusID
			// IndexOf searches from the start of the string, so the command name before the offset
			// must contain no period.
			int nFirstPeriod = sCommand.IndexOf(".");
			string sModuleID = ""+sCommand.Substring(14, nFirstPeriod - 14);//ModuleID
			int nSecondPeriod = sCommand.IndexOf(".", nFirstPeriod+1);
			string sPosition = ""+sCommand.Substring(nFirstPeriod+1, nSecondPeriod - (nFirstPeriod+1));//position
			int nThirdPeriod = sCommand.IndexOf(".", nSecondPeriod+1);
			string sEventID = ""+sCommand.Substring(nSecondPeriod+1, nThirdPeriod - (nSecondPeriod+1));//EventID
			// SyllabusID is everything after the third period. Every value here comes from
			// Substring, so none is null and the != null tests below always pass.
			string sSyllabusID = ""+sCommand.Substring(nThirdPeriod+1);//syllabus	

			// The form posts the chosen DiagnosisID and the four hidden fields under the
			// EditThisDiagnosis command.
			BeginHtmlForm("post", true,  c.sMyIPAddress + "/Default.aspx?EditThisDiagnosis",  responseBodyArrayList); 
			
			string sMessage;
			sMessage = "Edit a Diagnosis";		
			AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			
			sMessage = "Use the menu to select the diagnosis you want to edit:";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
					
			// The where clause repeats the owner rule of the parameterized count in editDiagnosis.
			// The two must stay in step, or the menu offers diagnoses that the save then refuses.
			string sWhereClause = "(OwnerID = " + nUserTypeID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourse + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourse + ")";

			// The menu's field is named DiagnosisID, which displayEditThisDiagnosisForm reads. A
			// posted value of "0" is treated there as no choice made.
			AppendHtmlDropdownMenuFedFromTable("DiagnosisID", 1, "Diagnoses", "Diagnosis Menu", "0", "DiagnosisID", sWhereClause, "Diagnosis ", "DiagnosisID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			
			sMessage = "Click the Edit button to edit the diagnosis,";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			sMessage = "or scroll down for other options.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlSubmitButton("Edit",  false, responseBodyArrayList);
			
			// These hidden fields carry the context on to the next page, which needs them to
			// rebuild its return links.
			AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "Position", sPosition, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);		
			
			sMessage = "";
			
			//"Create a Diagnosis" link
			sMessage += "<a href=\"" +  c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" +  HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sSyllabusID)  + "\">Create a Diagnosis</a>";
			
			//"Delete a Diagnosis" link
			sMessage += " | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?DeleteDiagnosis>" +  HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sSyllabusID)  + "\">Delete a Diagnosis</a>";
			
			//"Edit the Module" link
			if(sModuleID != null)
				sMessage += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditModule>" +  HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList)+ "</a>");
				
			//Add Link to Edit syllabus at this position:
			if(sSyllabusID != null)
				{
				// An empty SyllabusID or EventID would make Convert.ToInt32 throw here, because
				// the != null test above always passes.
				int nSyllabusID = Convert.ToInt32(sSyllabusID);
				int nCourseID = Convert.ToInt32(sEventID);
				// Same guarded double decrement as in editDiagnosis: a returned 4 gives
				// EditSyllabus:2, and 0 or 1 gives 0.
				int nPosition = WhatSyllabusPositionIsThisEventID(nSyllabusID, nCourseID, userHash, responseBodyArrayList);
				if(nPosition > 0) 
					nPosition--;//Subtract one to get back to the last at the next hyper click.
				if(nPosition > 0) 
					nPosition--; //An "exam" icon is inserted in the syllabus, and we don't want to click back on it.

				sMessage += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + nPosition + "\">Return to the Syllabus</a>");
				}
					
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			// All the links sit in one text block after a small spacer, inside the field frame and
			// the form.
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);						
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}	
		
		
		//Display form for editing the chosen diagnosis (2008Oct10)
		public void displayEditThisDiagnosisForm(Hashtable userHash, ArrayList responseBodyArrayList)
			{  	
				// The request values come from the menu form of displayEditDiagnosisForm: the
				// selected DiagnosisID plus the four hidden context fields.
				HttpRequest HttpRequest = (HttpRequest) userHash["HttpRequest"];
			
				string sDiagnosisID =		HttpRequest["DiagnosisID"];
				
				string sModuleID =		HttpRequest["ModuleID"]; 
				string sPosition =		HttpRequest["Position"]; 
				string sEventID =			HttpRequest["EventID"]; 
				string sSyllabusID =	HttpRequest["SyllabusID"]; 
				
				//Validate there is a DiagnosisID
				if((sDiagnosisID == null) || (sDiagnosisID.CompareTo("") == 0)) 
					{
					// A missing or empty DiagnosisID ends the page before any rights check or
					// lookup.
					AppendHtmlTotalFeedbackMessage("Edit a Diagnosis", "A field was left blank on the diagnosis edit form.", "The diagnosis cannot be edited.", "", "", userHash, responseBodyArrayList);
					return;
					}					   				
					
				// "0" is the value posted when the user did not pick a diagnosis from the menu.
				if(sDiagnosisID.CompareTo("0") == 0) 
					{
					AppendHtmlTotalFeedbackMessage("Edit a Diagnosis", "You didn't choose a diagnosis to edit.", "Click your browser's Back button to choose one.", "", "", userHash, responseBodyArrayList);
					return;
					}

				string sCp = null;

				//This will retrieve the syllabus parameters (Col's) from the database:>
				//0 = Cols (border, Cellspacing, Cellpadding, Col1BG, Col2BG, FillColor2, Col1TextColor, Col2TextColor, weight, deadline, exam icons),
				//1 = Rows (deadline, event, NT, NB, T, B, ReadingListBlock, HighPriorityReadingList, NormalPriorityReadingList, ReadingListMarker, Colors for Passing, 	PARTIALLYPASSING, DIAGSTIC, EXPOSITORY, LegacyLocation)
				//2 = ReadingAssesment
				//3 = PhotoBlock
					
				//get the syllabus creation parameters from the "Col" package:
				string sPath = c.sSerfWebDirectoryURL;
								
				//determine ownership of the syllabus, which will determine if the user can edit or not.  This class only assesses the editability of the toplevel syllabus.  The getSyllabusColorParameters check will enforce ownership on any syllabus sub-tree embedded in the toplevel syllabus. 
				Syllabus syllabusEdit = new Syllabus();
				// Rights are judged on the current top-level syllabus. On refusal the method
				// returns before appending anything itself, so this page shows no form.
				bool bEditable = syllabusEdit.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList);
				if(bEditable == false)//User has no editing rights over this syllabus.
					{
					return; //Protect the module from html injections that would allow people to try to access resources in modules they shouldn't.
					}
									
				// The Col* and icon values are read from userHash as strings. Of these,
				// sFillColor2 is the only one passed on below, as the fill for the format table.
				string sBorder = (string) userHash["ColBorder"];
				if((sBorder != null) && (sBorder.CompareTo("") != 0))
					{
					int nBorder = Convert.ToInt32(sBorder);
					}
				string sCellSpacing = (string) userHash["ColCellSpacing"]; 
				if((sCellSpacing != null) && (sCellSpacing.CompareTo("") != 0))
					{
					int nCellSpacing = Convert.ToInt32(sCellSpacing);
					}
				string sCellPadding = (string) userHash["ColCellPadding"]; 
				if((sCellPadding != null) && (sCellPadding.CompareTo("") != 0))
					{
					int nCellPadding = Convert.ToInt32(sCellPadding);
					}
				string sCol1BG = (string) userHash["Col1BG"];
				string sCol2BG = (string) userHash["Col2BG"];
				string sFillColor2 = (string) userHash["FillColor2"];
				string sCol1TextColor = (string) userHash["Col1TextColor"];
				string sCol2TextColor = (string) userHash["Col2TextColor"];
				string sWeight = (string) userHash["WeightIcon"];
				string sDeadline = (string) userHash["DeadlineIcon"];
				string sExam = (string) userHash["ExamIcon"];
				
				string sDiagnosticIcon = (string) userHash["DiagnosticIcon"];
				string sExpositoryIcon = (string) userHash["ExpositoryIcon"];
									
				int n = 0;
				bool bEditable2;
				
				// The form posts under the EditDiagnosis command. Its field names (Title,
				// TriggerWeight, DisplayTitle, Feedback, Format, DisplayBorder and the hidden
				// ones) match the keys that editDiagnosis reads.
				BeginHtmlForm("post", true,  c.sMyIPAddress + "/Default.aspx?EditDiagnosis",  responseBodyArrayList); 
				AppendHtmlHeading("Edit a Diagnosis", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
									
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Type the title you want the diagnosis to have:", true, responseBodyArrayList);
				// Each getDiagnosis* call runs its own single-column query on the same
				// DiagnosisID. A row that no longer exists yields an empty title and zeros for the
				// settings.
				string sTitle = getDiagnosisTitle(sDiagnosisID, userHash, responseBodyArrayList);
				AppendHtmlField("", 1, "Title", sTitle, 40, 80, true, responseBodyArrayList);
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Set the sum of the weights that will trigger this diagnosis.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Trigger weight:", false, responseBodyArrayList);
				// The getter already returns int, so the cast changes nothing; a missing row
				// yields weight 0, and 0 is preselected.
				int nDiagnosisTriggerWeight = (int) getDiagnosisTriggerWeight(sDiagnosisID, userHash, responseBodyArrayList);
				BeginHtmlDropdownMenu("TriggerWeight", 1, responseBodyArrayList);
				// The dropdown offers weights 0 to 1000 and preselects the stored one. A stored
				// weight outside that range leaves no option marked as selected.
				for(n=0; n<1001; n++) //Adjust this range as necessary for your institution
					{
					int j =n;
					bEditable2 = false;
					if(j == nDiagnosisTriggerWeight) bEditable2 = true;
					AppendHtmlDropdownMenu(j.ToString(),  j.ToString(), bEditable2, responseBodyArrayList);
					}
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Should the title be displayed when this diagnosis gets triggered?", true, responseBodyArrayList);
				// DisplayTitle is stored as 1 (show) or 0 (hide); any other stored value leaves
				// both radio buttons unchecked.
				int nDisplayTitle = getDiagnosisDisplayTitleSetting(sDiagnosisID, userHash, responseBodyArrayList);
				bEditable2 = false;
				if(nDisplayTitle == 1) bEditable2 = true;
				AppendHtmlRadioButton("DisplayTitle",  "1", bEditable2, "Display the title", responseBodyArrayList);
				bEditable2 = false;
				if(nDisplayTitle == 0) bEditable2 = true;
				AppendHtmlRadioButton("DisplayTitle",  "0", bEditable2, "Hide the title", responseBodyArrayList);
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the feedback message the user will see when this diagnosis gets triggered:", true, responseBodyArrayList);
				// The getter returns the column text with hex codes already decoded. When that
				// text is the "~~file~~" marker, the remainder names the long-string entry, whose
				// segments are joined and decoded. The result is decoded once more before it fills
				// the text area.
				string sFeedback = getDiagnosisFeedbackMessage(sDiagnosisID, userHash, responseBodyArrayList);
				if(sFeedback.StartsWith("~~file~~"))
					sFeedback = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sFeedback.Substring(8), false, userHash, responseBodyArrayList), false);
				AppendHtmlTextArea("Feedback", 5, 70, ConvertHtmlHexCodesToChars(sFeedback, false), true, false, userHash, responseBodyArrayList);
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this message to flow onto the screen?", true, responseBodyArrayList);
				// Formatting uses 1 for plain text, 2 for preformatted and 3 for HTML, matching
				// the radio values below; any other stored value leaves all three unchecked.
				int nFormatSetting = getDiagnosisFormatSetting(sDiagnosisID, userHash, responseBodyArrayList);
				
				
				// A one-column table with the FillColor2 background holds the three format radio
				// buttons, one per row.
				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", sFillColor2, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList); 
				BeginHtmlTableCell(responseBodyArrayList,2,1, "", null);
				bEditable2 = false;
				if(nFormatSetting == 1) bEditable2 = true;
				AppendHtmlRadioButton("Format",  "1", bEditable2, "Plain text (preserves carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList); 
				BeginHtmlTableCell(responseBodyArrayList,2,1, "", null);
				bEditable2 = false;
				if(nFormatSetting == 2) bEditable2 = true;
				AppendHtmlRadioButton("Format",  "2", bEditable2, "Preformatted (preserves all formatting)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList); 
				BeginHtmlTableCell(responseBodyArrayList,2,1, "", null);
				bEditable2 = false;
				if(nFormatSetting == 3) bEditable2 = true;
				AppendHtmlRadioButton("Format",  "3", bEditable2, "HTML (ignores carriage returns)", responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);	
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want a border to be drawn around the message?", true, responseBodyArrayList);
				// DisplayBorder follows the same 1/0 scheme as DisplayTitle.
				int nDisplayBorderSetting = getDiagnosisDisplayBorderSetting(sDiagnosisID, userHash, responseBodyArrayList);
				bEditable2 = false;
				if(nDisplayBorderSetting == 1) bEditable2 = true;
				AppendHtmlRadioButton("DisplayBorder",  "1", bEditable2, "Display the border", responseBodyArrayList);
				bEditable2 = false;
				if(nDisplayBorderSetting == 0) bEditable2 = true;
				AppendHtmlRadioButton("DisplayBorder",  "0", bEditable2, "Suppress the border", responseBodyArrayList);

				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Edit button to make your edits take effect.", true, responseBodyArrayList);
				AppendHtmlSubmitButton("Edit",  false, responseBodyArrayList);
				AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

				// The module link uses the EventID.ModuleID.SyllabusID order. The syllabus link is
				// added only when SyllabusID was posted, with the same guarded decrement as in the
				// other methods.
				sCp = "<a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditModule>" +  HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList)+ "</a>";

				//Also add a link to Edit syllabus at this position:
				if(sSyllabusID != null)
					{
					int nSyllabusID = Convert.ToInt32(sSyllabusID);
					int nCourseID = Convert.ToInt32(sEventID);
					// Example: a returned position of 3 gives EditSyllabus:1, and 0 or 1 gives 0.
					int nPosition = WhatSyllabusPositionIsThisEventID(nSyllabusID, nCourseID, userHash, responseBodyArrayList);
					if(nPosition > 0) 
						nPosition--;//Subtract one to get back to the last/top number at the next hyper click.
					if(nPosition > 0) 
						nPosition--; //An "exam" icon is inserted in the syllabus, and we don't want to click back on it.

					sCp += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + nPosition + "\">Return to the Syllabus</a>");
					}
				
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCp, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				
				// The hidden fields sit after the frame but inside the form. Posting DiagnosisID
				// back tells editDiagnosis which row to update and check ownership on.
				AppendHtmlField(null, 3, "DiagnosisID", sDiagnosisID, 0, 0, true, responseBodyArrayList);		
				AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);		
				AppendHtmlField(null, 3, "Position", sPosition, 0, 0, true, responseBodyArrayList);		
				AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);		
				AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);					

				ConcludeHtmlForm(true, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				}
				
			//Do the DiagnosticDB lookups...
			public string getDiagnosisTitle(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				// All the getters share one pattern: parse the id, run a scalar query and fall
				// back to a default when the result is null.
				string sTitle = "";
				
				int nDiagnosisID;
				// A failed parse leaves nDiagnosisID at 0, so the query then looks up DiagnosisID
				// = 0.
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				string sCommand = "Select Title from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					sTitle = (string) oDatabaseResult;
					// The stored title is trimmed, then its hex codes are turned back into
					// characters, reversing the encoding that editDiagnosis applies.
					sTitle = sTitle.Trim();
					}
				return ConvertHtmlHexCodesToChars(sTitle, false);
				}
				
			public string getDiagnosisFeedbackMessage(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				string sFeedback = "";
				
				int nDiagnosisID;
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				// The returned text may be the "~~file~~" marker rather than the message itself;
				// the caller resolves that case.
				string sCommand = "Select Feedback from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					sFeedback = (string) oDatabaseResult;
					sFeedback = sFeedback.Trim();
					}
				return ConvertHtmlHexCodesToChars(sFeedback, false);
				}

			public int getDiagnosisTriggerWeight(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				int nTriggerWeight = 0;
				
				int nDiagnosisID;
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				string sCommand = "Select TriggerWeight from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					// The unboxing cast requires the column to come back as an int. A missing row
					// leaves the default of 0.
					nTriggerWeight = (int) oDatabaseResult;
					}
				return nTriggerWeight;
				}
				
			public int getDiagnosisDisplayTitleSetting(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				int nTriggerWeight = 0;
				
				int nDiagnosisID;
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				// The local named nTriggerWeight here holds the DisplayTitle value, with 0 as the
				// default when no row comes back.
				string sCommand = "Select DisplayTitle from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					nTriggerWeight = (int) oDatabaseResult;
					}
				return nTriggerWeight;
				}
				
			public int getDiagnosisDisplayBorderSetting(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				int nTriggerWeight = 0;
				
				int nDiagnosisID;
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				// Returns the stored DisplayBorder value, or 0 when no row matches, which
				// preselects "Suppress the border".
				string sCommand = "Select DisplayBorder from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					nTriggerWeight = (int) oDatabaseResult;
					}
				return nTriggerWeight;
				}

			public int getDiagnosisFormatSetting(string sDiagnosisID,  Hashtable userHash, ArrayList responseBodyArrayList)
				{
				int nTriggerWeight = 0;
				
				int nDiagnosisID;
				int.TryParse(sDiagnosisID, out nDiagnosisID);
				// Returns the stored Formatting value; with no row it returns 0, and none of the
				// three format radio buttons is checked.
				string sCommand = "Select Formatting from Diagnoses where DiagnosisID = " + nDiagnosisID;
				Object oDatabaseResult = SubmitSqlExecuteScalar(sCommand, userHash);
				if(oDatabaseResult != null)
					{
					nTriggerWeight = (int) oDatabaseResult;
					}
				return nTriggerWeight;
				}

	//################################# Delete a diagnosis ###################################
		//Display form for deleting a diagnosis (2008Oct10)
		public void displayDeleteDiagnosisForm(Hashtable userHash, ArrayList responseBodyArrayList)
			{  		
			int nUserTypeID = (int) userHash["ID"];	
			int nCourse = (int) userHash["Course"]; //ID of current course, as well as the active bookmark.

			string sCommand = (string) userHash["Command"];	//e.g., DeleteDiagnosis:56.3.12.16 //ModuleID.Position.EventID.SyllabusID
			int nFirstPeriod = sCommand.IndexOf(".");
			string sModuleID = ""+sCommand.Substring(16, nFirstPeriod - 16);//ModuleID
			int nSecondPeriod = sCommand.IndexOf(".", nFirstPeriod+1);
			string sPosition = ""+sCommand.Substring(nFirstPeriod+1, nSecondPeriod - (nFirstPeriod+1));//position
			int nThirdPeriod = sCommand.IndexOf(".", nSecondPeriod+1);
			string sEventID = ""+sCommand.Substring(nSecondPeriod+1, nThirdPeriod - (nSecondPeriod+1));//EventID
			string sSyllabusID = ""+sCommand.Substring(nThirdPeriod+1);//syllabus	

			// The form posts the chosen DiagnosisID and the hidden context fields under the
			// DeleteDiagnosis command.
			BeginHtmlForm("post", true,  c.sMyIPAddress + "/Default.aspx?DeleteDiagnosis",  responseBodyArrayList); 
			
			string sMessage;
			sMessage = "Delete a Diagnosis";		
			AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			
			sMessage = "Use the menu to select the diagnosis you want to delete:";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
					
			// Same owner rule as the edit menu, so the delete menu lists exactly the diagnoses the
			// edit menu would list.
			string sWhereClause = "(OwnerID = " + nUserTypeID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourse + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourse + ")";
	
			// Same menu as on the edit page; a posted "0" means no diagnosis was picked.
			AppendHtmlDropdownMenuFedFromTable("DiagnosisID", 1, "Diagnoses", "Diagnosis Menu", "0", "DiagnosisID", sWhereClause, "Diagnosis ", "DiagnosisID", ": ", "Title", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
			
			sMessage = "Click the Delete button to delete the diagnosis,";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			sMessage = "or scroll down for other options.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlSubmitButton("Delete",  false, responseBodyArrayList);
			
			AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "Position", sPosition, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, true, responseBodyArrayList);		
			AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, true, responseBodyArrayList);		
			
			sMessage = "";
			
			//"Create a Diagnosis" link
			sMessage += "<a href=\"" +  c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" +  HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sPosition) + "." + HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sSyllabusID)  + "\">Create a Diagnosis</a>";
			
			//"Edit this Module" link
			if(sModuleID != null)
				sMessage += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditModule>" +  HttpUtility.UrlEncode(sEventID) + "." + HttpUtility.UrlEncode(sModuleID) + "." + HttpUtility.UrlEncode(sSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList)+ "</a>");
			
			//Add Link to Edit syllabus at this position:
			if(sSyllabusID != null)
				{
				int nSyllabusID = Convert.ToInt32(sSyllabusID);
				int nCourseID = Convert.ToInt32(sEventID);
				// Same guarded double decrement: a returned 2 gives EditSyllabus:0.
				int nPosition = WhatSyllabusPositionIsThisEventID(nSyllabusID, nCourseID, userHash, responseBodyArrayList);
				if(nPosition > 0) 
					nPosition--;//Subtract one to get back to the last at the next hyper click.
				if(nPosition > 0) 
					nPosition--; //An "exam" icon is inserted in the syllabus, and we don't want to click back on it.

				sMessage += (" | <a href=\"" +  c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + nPosition + "\">Return to the Syllabus</a>");
				}
				
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);						
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}	
			
			}//End of Item
		}//End of namespace  
