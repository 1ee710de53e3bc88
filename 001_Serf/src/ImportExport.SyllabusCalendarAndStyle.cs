namespace Serf
{
	using System;
	using System.Web; 
	using System.Data.SqlClient;
	using System.IO;
	using System.Collections;
	using System.Security.Cryptography;

	public partial class ImportExport : Utility
	/* The ImportExport class contains methods that take a document created with an 
	   external text editor in a specific format, and from that import a Serf object 
	   of one of the types that can be edited from within the Serf system: a syllabus, 
	   a calendar, or a style, into the Serf database (not into the Serf cache). 

	   The ImportExport class also contains methods that export a Serf syllabus,
	   calendar, or style from the Serf database into a file in the above format. */
	{ // BEGIN class ImportExport...

		// EXPORTING DATA FROM SERF
		//
		// This set of methods is invoked when a user with Level >= 3 submits a request on the
		// ExportSyllabus.aspx page which has a <form> that invokes METHOD=ExportSyllabus. 

		//-----------------------exportSpecificSyllabus()-----------------------
		public void exportSpecificSyllabus(string sSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		// This method exports the Syllabus specified with sSyllabusID, as found in the Serf database.
		// It outputs an HTML session to the user's Web browser with a link to the exported Syllabus.
		{ // BEGIN exportSpecificSyllabus()...
			HttpContext context = (HttpContext)userHash["HttpContext"];
			int level = (int)userHash["Level"];
			int userID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];
			string sSqlSelect = null;
			string sFeedback = null;
			string sTitle = "";
			int iSyllabusID = Convert.ToInt32(sSyllabusID);
			int iOwnerID = -1;

			sFeedback = "";

			// Get the Title of specified Syllabus.
			sSqlSelect = "select OwnerID, Title from Syllabi where SyllabusID = " + iSyllabusID;
			SqlDataReader sqldr = SubmitSqlExecuteReader(sSqlSelect, true, userHash);
			if (sqldr != null)
			{
				if (sqldr.Read())
				{
					iOwnerID = (int)sqldr["OwnerID"];
					sTitle = (string)sqldr["Title"];
					if (sTitle != null)
					{
						sTitle = sTitle.Trim();
					}
					else
					{
						sTitle = "";
					}
				}
				sqldr.Close();
			}
			bool IamAuthorizedForExport = false;
			if (level < 3)
			{
				IamAuthorizedForExport = true;
			}
			else if (iOwnerID == userID)
			{
				IamAuthorizedForExport = true;
			}
			else if (IsUserTeamTeacherInCourse(iCourseID, userID, userHash, responseBodyArrayList))
			{
				IamAuthorizedForExport = true;
			}
			if (!IamAuthorizedForExport)
			{
				AppendHtmlTotalFeedbackMessage("Export a Syllabus", 
					"You cannot export this syllabus because you do not own it.", 
					"Contact your Serf system staff if you want to become", 
					"authorized to export this syllabus.", 
					"", userHash, responseBodyArrayList);
				return;
			}

			// Load the Syllabus into the cache if it is not already there,
			// and then re-fetch it, whether or not it was already in the cache when we entered this function.
			ArrayList EventEventIDArrayList = null;
			ArrayList EventTypeArrayList = null;
			ArrayList EventHeadingArrayList = null;
			ArrayList TrackingArrayList = null;
			ArrayList WeightArrayList = null;
			ArrayList DeadlineArrayList = null;
			ArrayList TextArrayList = null;
			ArrayList ColumnsArrayList = null;
			ArrayList FormattingArrayList = null;
			ArrayList GalleryArrayList = null;
			ArrayList IndexingArrayList = null;
			ArrayList IndexLabelArrayList = null;
			ArrayList IndexIconArrayList = null;
			Syllabus objSyllabus = new Syllabus();
			if (context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"] == null)
			{
				objSyllabus.loadSyllabusIntoCache(true, iSyllabusID, 
					userHash, responseBodyArrayList);
			}
			EventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"]; 
			EventTypeArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventTypeArrayList"]; 
			EventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"]; 
			TrackingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "TrackingArrayList"]; 
			WeightArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "WeightArrayList"]; 
			DeadlineArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "DeadlineArrayList"]; 
			TextArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "TextArrayList"]; 
			ColumnsArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "ColumnsArrayList"];
			FormattingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "FormattingArrayList"];
			GalleryArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "GalleryArrayList"];
			IndexingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexingArrayList"];
			IndexLabelArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexLabelArrayList"];
			IndexIconArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexIconArrayList"];

			// Create the outputFileArrayList with startup comments and boundary conditions for exported file.
			// InputFileArrayList holds copies of Strings of the External Module names that are used in this Syllabus.
			// itemFileArrayList holds copies of Strings of the IDs of the items used in this Syllabus.
			// diagnosisFileArrayList holds copies of Strings of the IDs of the Diagnoses used in this Syllabus.
			ArrayList inputFileArrayList = new ArrayList(); 
			ArrayList poolFileArrayList = new ArrayList(); 
			ArrayList itemFileArrayList = new ArrayList(); 
			ArrayList diagnosisFileArrayList = new ArrayList(); 
			ArrayList outputFileArrayList = new ArrayList(); 
			sFeedback = "Serf Exported Syllabus\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			string sObjectDescriptor;
			sObjectDescriptor = "     Title: ";
			sFeedback = ConvertHtmlHexCodesToChars(sTitle, false);
			this.AppendHtmlStringForExport(sFeedback, sObjectDescriptor, outputFileArrayList, userHash);

			sFeedback = "   Columns: " + 15 + "\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			int i, iEventID, iEventType, iTracking, iWeight, iDeadline, 
				iColumns, iFormattingID, iGalleryID, iIndexing;
			string sHeading, sText, sIndexLabel, sIndexIcon;
			for (i = 0; i < EventEventIDArrayList.Count; i++)
			{				
				iEventID = (int)EventEventIDArrayList[i]; 
				sFeedback = "   EventID: " + iEventID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sFeedback = "SyllabusID: " + iSyllabusID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);				
				sFeedback = "  Position: " + (i + 1);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iEventType = (int)EventTypeArrayList[i]; 
				sFeedback = "      Type: " + iEventType; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sHeading = (string)EventHeadingArrayList[i]; 
				sObjectDescriptor = "   Heading: ";
				if (sHeading.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sHeading.Substring(8), sObjectDescriptor, userHash, outputFileArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sHeading, sObjectDescriptor, outputFileArrayList, userHash);
				}
				iTracking = (int)TrackingArrayList[i]; 
				sFeedback = "  Tracking: " + iTracking; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iWeight = (int)WeightArrayList[i]; 
				sFeedback = "    Weight: " + iWeight; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iDeadline = (int)DeadlineArrayList[i]; 
				sFeedback = "  Deadline: " + iDeadline; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iColumns = (int)ColumnsArrayList[i]; 
				sFeedback = "   Columns: " + iColumns; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iFormattingID = (int)FormattingArrayList[i]; 
				sFeedback = "Formatting: " + iFormattingID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iGalleryID = (int)GalleryArrayList[i]; 
				sFeedback = "   Gallery: " + iGalleryID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sText = (string)TextArrayList[i]; 
				sObjectDescriptor = "      Text: ";
				if (sText.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sText.Substring(8), sObjectDescriptor, userHash, outputFileArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sText, sObjectDescriptor, outputFileArrayList, userHash);
				}
				iIndexing = (int)IndexingArrayList[i]; 
				sFeedback = "  Indexing: " + iIndexing; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sIndexLabel = (string)IndexLabelArrayList[i]; 
				sFeedback = "Indexlabel: " + sIndexLabel; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sIndexIcon = (string)IndexIconArrayList[i]; 
				sFeedback = " Indexicon: " + sIndexIcon; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				outputFileArrayList.Add("\r");

				// Record the unique source files referenced.
				if (iEventType == 19 || iEventType == 20
					|| iEventType == 28 || iEventType == 29)
				{ 
					AddStringToArrayListIfItIsNotInThereAlready(sHeading, inputFileArrayList);
				}

				// Record the Serf item referenced.
				if ((iEventType >= 23 && iEventType <= 27)
					|| (iEventType >= 30 && iEventType <= 33)
					|| iEventType == c.ITEM_DATABASE_VIEWER || iEventType == c.ITEM_SEARCH_FORM
					|| iEventType == c.ITEM_LEFT_SIDEBAR || iEventType == c.ITEM_RIGHT_SIDEBAR 
					|| iEventType == c.ITEM_LOGON_FORM || iEventType == c.ITEM_LOGOUT_FORM 
					|| (iEventType >= 13 && iEventType <= 18))
				{
					AddStringToArrayListIfItIsNotInThereAlready(sText, itemFileArrayList);
				}

			} // next syllabus event

			// Retrieve the Modules that are referenced in this Syllabus...


			int ii;
			for (ii = 0; ii < inputFileArrayList.Count; ii++)
			{
				string sModuleName = (string)inputFileArrayList[ii];
				outputFileArrayList.Add("\r");
				ArrayList modulePoolFileArrayList = new ArrayList();				
				modulePoolFileArrayList = exportModuleIntoArrayList(sModuleName, outputFileArrayList, 
					userHash, responseBodyArrayList);
				for (i = 0; i < modulePoolFileArrayList.Count; i++)
				{
					string ThisPoolText = (string)modulePoolFileArrayList[i];
					AddStringToArrayListIfItIsNotInThereAlready(ThisPoolText, poolFileArrayList);
				}
			} // Next module encountered in Syllabus events.

			// Retrieve the Pools that are referenced in this Syllabus...
			for (ii = 0; ii < poolFileArrayList.Count; ii++)
			{
				string sPoolName = (string)poolFileArrayList[ii];
				outputFileArrayList.Add("\r");
				ArrayList poolItemFileArrayList = new ArrayList();				
				poolItemFileArrayList = exportPoolIntoArrayList(sPoolName, outputFileArrayList, 
					userHash, responseBodyArrayList);
				for (i = 0; i < poolItemFileArrayList.Count; i++)
				{
					string ThisItemText = (string)poolItemFileArrayList[i];
					AddStringToArrayListIfItIsNotInThereAlready(ThisItemText, itemFileArrayList);
				}
			} // Next pool of items encountered in Syllabus events.

			// Retrieve the Serf items that are referenced in this Syllabus...
			for (ii = 0; ii < itemFileArrayList.Count; ii++)
			{
				string sItemText = (string)itemFileArrayList[ii];
				int iItemCategory = GetItemCategory(sItemText, userHash);
				string sItemCategory = "" + iItemCategory;
				outputFileArrayList.Add("\r");
				ArrayList itemDiagnosisFileArrayList = new ArrayList();
				itemDiagnosisFileArrayList = exportItemIntoArrayList(sItemText, sItemCategory, 
					outputFileArrayList, userHash, responseBodyArrayList);
				for (i = 0; i < itemDiagnosisFileArrayList.Count; i++)
				{
					string ThisDiagnosisText = (string)itemDiagnosisFileArrayList[i];
					AddStringToArrayListIfItIsNotInThereAlready(ThisDiagnosisText, diagnosisFileArrayList);
				}
			}

			// Retrieve any extra diagnoses (from items referenced in the Syllabus) that aren't already in the list.
			for (ii = 0; ii < diagnosisFileArrayList.Count; ii++)
			{
				string sDiagnosisText = (string)diagnosisFileArrayList[ii];
				outputFileArrayList.Add("\r");
				exportDiagnosisIntoArrayList(sDiagnosisText, outputFileArrayList, userHash, responseBodyArrayList);
			}

			// Write outputFileArrayList to a local text file which can be fetched over the WWW.
			concludeExportByWritingOutFileAndConcludingMessage(outputFileArrayList, 
				iCourseID, userID, "ExportedSyllabusID", 
				iSyllabusID, userHash, responseBodyArrayList);
			return;

		} // END exportSpecificSyllabus().




		//-----------------------concludeExportByWritingOutFileAndConcludingMessage()-----------------------
		public void concludeExportByWritingOutFileAndConcludingMessage(
			ArrayList outputFileArrayList, int iCourseID, int intUserID, 
			string sFilenamePrefix, int iFilenameSuffix, 
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sDirectoryPath = c.sSerfWebDirectory;
			string sUrlDirectoryPath = "Course" + iCourseID + "/" + "User" + intUserID + "/";
			sDirectoryPath = sDirectoryPath + sUrlDirectoryPath;
			System.IO.Directory.CreateDirectory(sDirectoryPath);
			string sFilename;
			sFilename = sFilenamePrefix + iFilenameSuffix + ".txt";
			sUrlDirectoryPath = sUrlDirectoryPath + sFilename;
			sDirectoryPath = sDirectoryPath + sFilename;
			if (System.IO.File.Exists(sDirectoryPath))
			{
				System.IO.File.Delete(sDirectoryPath);
			}

			// Write the outputFileArrayList to local disk so student can fetch it.
			bool bPutted = PutArrayListToFile(outputFileArrayList, sDirectoryPath, 
				userHash, responseBodyArrayList);

			// Wrap up the export notification.
			BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
			AppendHtmlHeading("Export Results", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			if (bPutted)
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The file exported successfully. You can retrieve it from:", true, responseBodyArrayList);
				string sLinkHref;
				sLinkHref = "<a href=\"" + c.sSerfWebDirectoryURL + sUrlDirectoryPath + "\">" + c.sSerfWebDirectoryURL + sUrlDirectoryPath + "</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLinkHref, true, responseBodyArrayList);
			}
			else
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error occured preventing the syllabus from exporting successfully.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The error message is on the Serf console.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you do not have access to the console, consult with your Serf system administrator.", true, responseBodyArrayList);
			}
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

		} // END concludeExportByWritingOutFileAndConcludingMessage().








		// IMPORTING DATA INTO SERF
		//
		// This set of methods is invoked when a user with Level >= 3 submits a request on an HTML form
		// which uses the post METHOD and ENCTYPE="multipart/form-data".
		// 
		//
		// INVOKED BY: ImportForm.aspx 
		//         On: submission using post method and multipart/form-data encoding type. 


		//-----------------------importCalendar-----------------------
		public void importCalendar(Hashtable userHash, ArrayList responseBodyArrayList)
		/* This method imports a calendar into the Serf database according to values 
		   input by the user on the CalendarImport.aspx form. The user submits an 
		   HTML form for this processing. The form input fields for this method are: 
		   OwnerID, Title, and ImportFrom (a file upload field). 
		   After successfully importing a calendar, this method outputs an HTML session 
		   to the user's Web browser containing a message saying the calendar was 
		   successfully imported into the Serf database. */
		{
			HttpResponse Response = (HttpResponse)userHash["HttpResponse"];
			string sql = null;
			string feedback = null;
			HttpRequest dataInputRequestObject = (HttpRequest)userHash["HttpRequest"];
			string sOwnerID = dataInputRequestObject["OwnerID"];
			string sTitle = dataInputRequestObject["Title"];
			HttpPostedFile hpfImportFrom = dataInputRequestObject.Files["ImportFrom"];

			if (sOwnerID == null || sOwnerID.CompareTo("") == 0 ||
				sTitle == null || sTitle.CompareTo("") == 0 || hpfImportFrom == null)
			{
				AppendHtmlTotalFeedbackMessage("Import a Calendar", 
					"A field was left blank on the Calendar Import form.", 
					"The calendar cannot be imported.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// Error out if the specified Calendar Title is already being used.
			// (We don't want a user (even a Team teacher) to obliterate a calendar
			// that he does not own.
			bool TitleAlreadyUsed = false;

			feedback = "";
			sql = "select * from CalendarIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			object objResult = SubmitSqlExecuteScalar(sql, userHash);
			if (objResult != null)
			{
				TitleAlreadyUsed = true;
			}

			if (TitleAlreadyUsed)
			{
				AppendHtmlTotalFeedbackMessage("Import a Calendar", 
					"The calendar title you specified for the", 
					"imported calendar is already in use.", 
					"The calendar cannot be imported because", 
					"each calendar must have a unique name.", userHash, responseBodyArrayList);
				return;
			}

			// Upload the file that exists at the designated place on the User's file system into importFromArrayList
			ArrayList importFromArrayList = new ArrayList();
			bool bFileRetrieval = getPostedFileIntoArrayList(hpfImportFrom, importFromArrayList);
			if (!bFileRetrieval)
			{
				AppendHtmlTotalFeedbackMessage("Import a Calendar", 
					"An error occurred uploading the file", 
					"so the calendar was not imported.", 
					"", 
					"If this error keeps happening, notify your Serf administrator.", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Create new CalendarID.
			int iNewCalendarID = GetIdentityForColumnInTable("CalendarIndex", "CalendarID", userHash, responseBodyArrayList);
			if (iNewCalendarID == 0)
			{
				// AppendHtml... called in the above method was sufficient.
				return;
			}

			// Insert new calender data into CalendarIndex table.
			int iOwnerID;
			int count = 0;
			if (int.TryParse(sOwnerID, out iOwnerID))
			{
				sql = "insert into CalendarIndex values (" + iNewCalendarID + ", " + iOwnerID + ", '" + 
					ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";
				count = SubmitSQLExecuteNonQuery(sql, userHash);
			}
			if (count == 0)
			{
				AppendHtmlTotalFeedbackMessage("Calendar Not Created", 
					"An error has occurred creating a slot for the imported calendar.",
					"The calendar was not created", "", "", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Ascertain CalendarID for imported Calendar.
			int iCalendarID = -1;
			feedback = "";
			sql = "select CalendarID from CalendarIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			objResult = SubmitSqlExecuteScalar(sql, userHash);
			if (objResult != null)
			{
				iCalendarID = (int)objResult;
			}
			if (iCalendarID == -1) // Meaning: SQL query Failed!
			{
				AppendHtmlTotalFeedbackMessage("Calendar Not Imported", 
					"An error occurred obtaining the ID from the newly created Calendar.", 
					"The imported Calendar was not created.", 
					"", 
					"", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Import Calendar text into database one record at a time.
			bool success = false;
			success = importFromArrayListIntoTable(iCalendarID, true, true, false,
				importFromArrayList,
				"Calendars", "Calendar", null, null, null, null, null, null, null, 
				null, null, userHash, responseBodyArrayList);

			if (!success)
			{
				sql = "delete from CalendarIndex where CalendarID = " + iCalendarID;
				count = SubmitSQLExecuteNonQuery(sql, userHash);
				sql = "delete from Calendars where CalendarID = " + iCalendarID;
				count = SubmitSQLExecuteNonQuery(sql, userHash);
				AppendHtmlTotalFeedbackMessage("Calendar Not Imported", 
					"An error occurred reading the dates into the Calendars table.", 
					"The imported Calendar was not created.", 
					"The input file probably has been corrupted.", 
					"", userHash, responseBodyArrayList); 
				Response.Write("<p>Calendar Not Imported");
				Response.Write("<br>An error occurred reading the dates into the Calendars table.");
				Response.Write("<br>The imported Calendar was not created.");
				Response.Write("<br>The input file probably has been corrupted.");
				Response.Flush(); 
				return;			
			}
			else
			{
				feedback = "The calendar named \"" + HttpUtility.HtmlEncode(sTitle) + "\"";
				string s_temp = "has been imported into CalendarID " + iCalendarID + ".";
				Response.Write("<p>" + feedback);
				Response.Write("<br>" + s_temp);
				Response.Flush();
			}
		} // END importCalendar().







		// EXPORTING DATA FROM SERF
		//
		// This set of methods is invoked when a user with Level >= 3 submits a request on the
		// ExportCalendar.aspx page which has a <form> that invokes METHOD=ExportCalendar. 

		//-----------------------exportCalendar()-----------------------
		public void exportCalendar(Hashtable userHash, ArrayList responseBodyArrayList)
		// This method exports a Calendar, (whose ID is input by the user on the ExportCalendar.aspx form) 
		// from the Serf database into a file which can be fetched over the Web.
		{ // BEGIN exportCalendar()...
			int level = (int)userHash["Level"];
			HttpRequest dataInputRequestObject = (HttpRequest)userHash["HttpRequest"];
			string sCalendarID = dataInputRequestObject["CalendarID"];
			bool bExistsBlankFields = false;
			if (sCalendarID == null || sCalendarID.Length == 0)
			{
				bExistsBlankFields = true;
			}
			if (bExistsBlankFields)
			{
				AppendHtmlTotalFeedbackMessage("Export a Calendar", 
					"You left a field blank on the Export Calendar page.", 
					"The Calendar cannot be exported.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}
			if (level >= 3)
			{
				// Team teachers are not permitted to export calendars.
				AppendHtmlTotalFeedbackMessage("Export a Calendar", 
					"You cannot export this calendar at your current level of access.", 
					"Contact your Serf system staff if you want to become", 
					"authorized to export this calendar.", 
					"", userHash, responseBodyArrayList);
				return;
			}
			exportSpecificCalendar(sCalendarID.ToString(), userHash, responseBodyArrayList);
		} // END exportCalendar()...



		//-----------------------exportSpecificCalendar()-----------------------
		public void exportSpecificCalendar(string sCalendarID, Hashtable userHash, 
			ArrayList responseBodyArrayList)
		// This method exports the Calendar specified with sCalendarID, as found in the Serf database.
		// It outputs an HTML session to the user's Web browser with a link to the exported Calendar.
		{ // BEGIN exportSpecificCalendar()...
			HttpContext context = (HttpContext)userHash["HttpContext"];
			int level = (int)userHash["Level"];
			int userID = (int)userHash["ID"];
			int iCalendarID = Convert.ToInt32(sCalendarID);
			int iCourseID = (int)userHash["Course"];
			string sSqlSelect = null;
			string sFeedback = null;
			string sTitle = "";

			sFeedback = "";

			// Get the Title of specified Calendar.
			sSqlSelect = "select Title from CalendarIndex where CalendarID = " + iCalendarID;
			object objResult = SubmitSqlExecuteScalar(sSqlSelect, userHash);
			if (objResult != null)
			{
				sTitle = (string)objResult;
				sTitle = sTitle.Trim();
			}


			// Load the Calendar into the cache if it is not already there,
			// and then re-fetch it, whether or not it was already in the cache when we entered this function.
			ArrayList CalendarTimeArrayList = null;
			ArrayList CalendarDateIDArrayList = null;
			ArrayList CalendarTypeArrayList = null;
			ArrayList CalendarTitleArrayList = null;
			ArrayList CalendarColumnsArrayList = null;
			ArrayList CalendarFormattingArrayList = null;
			ArrayList CalendarTextArrayList = null;
			Syllabus objSyllabus = new Syllabus();
			if (context.Cache["Calendar" + iCalendarID + "CalendarTimeArrayList"] == null
				|| context.Cache["Calendar" + iCalendarID + "CalendarDateIDArrayList"] == null 
				|| context.Cache["Calendar" + iCalendarID + "CalendarTypeArrayList"] == null 
				|| context.Cache["Calendar" + iCalendarID + "CalendarTitleArrayList"] == null 
				|| context.Cache["Calendar" + iCalendarID + "CalendarColumnsArrayList"] == null 
				|| context.Cache["Calendar" + iCalendarID + "CalendarFormattingArrayList"] == null 
				|| context.Cache["Calendar" + iCalendarID + "CalendarTextArrayList"] == null)
			{
				objSyllabus.loadCalendarIntoCache(true, iCalendarID, 
					userHash, responseBodyArrayList);
			}
			CalendarTimeArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTimeArrayList"]; 
			CalendarDateIDArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarDateIDArrayList"]; 
			CalendarTypeArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTypeArrayList"]; 
			CalendarTitleArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTitleArrayList"]; 
			CalendarColumnsArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarColumnsArrayList"];
			CalendarFormattingArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarFormattingArrayList"];
			CalendarTextArrayList = (ArrayList)context.Cache["Calendar" + iCalendarID + "CalendarTextArrayList"];

			// Create the outputFileArrayList with startup comments and boundary conditions 
			// for the exported calendar.
			ArrayList outputFileArrayList = new ArrayList(); 
			sFeedback = "Serf Exported Calendar\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			string sObjectDescriptor;
			sObjectDescriptor = "     Title: ";
			sFeedback = ConvertHtmlHexCodesToChars(sTitle, false);
			this.AppendHtmlStringForExport(sFeedback, sObjectDescriptor, outputFileArrayList, userHash);

			sFeedback = "   Columns: " + 8 + "\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			int i, iCalendarDateID, iType, iColumns, iFormattingID;
			long lTime;
			string sTitleOfCalendarRecord, sText;
			for (i = 0; i < CalendarTimeArrayList.Count; i++)
			{				
				iCalendarDateID = i + 1; 
				sFeedback = "    DateID: " + iCalendarDateID;
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sFeedback = "CalendarID: " + iCalendarID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);				
				lTime = (long)CalendarTimeArrayList[i];
				sFeedback = "  DateTime: " + lTime;
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iType = (int)CalendarTypeArrayList[i]; 
				sFeedback = "      Type: " + iType; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sTitleOfCalendarRecord = (string)CalendarTitleArrayList[i]; 
				sObjectDescriptor = "     Title: ";
				sFeedback = ConvertHtmlHexCodesToChars(sTitleOfCalendarRecord, false);
				this.AppendHtmlStringForExport(sFeedback, sObjectDescriptor, outputFileArrayList, userHash);
				iColumns = (int)CalendarColumnsArrayList[i]; 
				sFeedback = "   Columns: " + iColumns; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				iFormattingID = (int)CalendarFormattingArrayList[i]; 
				sFeedback = "Formatting: " + iFormattingID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sText = (string)CalendarTextArrayList[i]; 
				sObjectDescriptor = "      Text: ";
				if (sText.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sText.Substring(8), sObjectDescriptor, userHash, outputFileArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sText, sObjectDescriptor, outputFileArrayList, userHash);
				}

				outputFileArrayList.Add("\r");

			} // next calendar date


			// Write outputFileArrayList to a local text file which can be fetched over the WWW.
			this.concludeExportByWritingOutFileAndConcludingMessage(outputFileArrayList, 
				iCourseID, userID, "ExportedCalendarID", 
				iCalendarID, userHash, responseBodyArrayList);
			return;

		} // END exportSpecificCalendar().







		// IMPORTING DATA INTO SERF
		//
		// This set of methods is invoked when a user with Level >= 3 submits a request on an HTML form
		// which uses the post METHOD and ENCTYPE="multipart/form-data".
		// 
		//
		// INVOKED BY: ImportForm.aspx 
		//         On: submission using post method and multipart/form-data encoding type. 


		//-----------------------importStyle-----------------------
		public void importStyle(Hashtable userHash, ArrayList responseBodyArrayList)
		/* This method imports a Style into the Serf database according to values 
		   input by the user on the StyleImport.aspx form. The user submits an 
		   HTML form for this processing. The form input fields for this method are: 
		   OwnerID, Title, and ImportFrom (a file upload field). 
		   After successfully importing a Style, this method outputs an HTML session 
		   to the user's Web browser containing a message saying the Style was 
		   successfully imported into the Serf database. */
		{
			HttpResponse Response = (HttpResponse)userHash["HttpResponse"];
			string sql = null;
			string feedback = null;
			HttpRequest dataInputRequestObject = (HttpRequest)userHash["HttpRequest"];
			string sOwnerID = dataInputRequestObject["OwnerID"];
			string sTitle = dataInputRequestObject["Title"];
			HttpPostedFile hpfImportFrom = dataInputRequestObject.Files["ImportFrom"];

			if (sOwnerID == null || sOwnerID.CompareTo("") == 0 ||
				sTitle == null || sTitle.CompareTo("") == 0 || hpfImportFrom == null)
			{
				AppendHtmlTotalFeedbackMessage("Import a Style", 
					"A field was left blank on the Style Import form.", 
					"The style cannot be imported.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// Error out if the specified Style Title is already being used.
			// (We don't want a user (even a Team teacher) to obliterate a Style
			// that he does not own.
			bool TitleAlreadyUsed = false;

			feedback = "";
			sql = "select * from StyleIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			object objResult = SubmitSqlExecuteScalar(sql, userHash);
			if (objResult != null)
			{
				TitleAlreadyUsed = true;
			}

			if (TitleAlreadyUsed)
			{
				AppendHtmlTotalFeedbackMessage("Import a Style", 
					"The style title you specified for the", 
					"imported style is already in use.", 
					"The style cannot be imported because", 
					"each style must have a unique name.", userHash, responseBodyArrayList);
				return;
			}

			// Upload the file that exists at the designated place on the User's file system into importFromArrayList
			ArrayList importFromArrayList = new ArrayList();
			bool bFileRetrieval = getPostedFileIntoArrayList(hpfImportFrom, importFromArrayList);
			if (!bFileRetrieval)
			{
				AppendHtmlTotalFeedbackMessage("Import a Style", 
					"An error occurred uploading the file", 
					"so the style was not imported.", 
					"", 
					"If this error keeps happening, notify your Serf administrator.", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Create new StyleID.
			int iNewStyleID = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash, responseBodyArrayList);
			if (iNewStyleID == 0)
			{
				// AppendHtml... called in the above method was sufficient.
				return;
			}

			// Insert new style data into StyleIndex table.
			int iOwnerID;
			int count = 0;
			if (int.TryParse(sOwnerID, out iOwnerID))
			{
				sql = "insert into StyleIndex values (" + iNewStyleID + ", " + iOwnerID + ", '" + 
					ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";
				count = SubmitSQLExecuteNonQuery(sql, userHash);
			}
			if (count == 0)
			{
				AppendHtmlTotalFeedbackMessage("Style Not Created", 
					"An error has occurred creating a slot for the imported style.",
					"The style was not created", "", "", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Ascertain StyleID for imported Style.
			int iStyleID = -1;
			feedback = "";
			sql = "select StyleID from StyleIndex where Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
			objResult = SubmitSqlExecuteScalar(sql, userHash);
			if (objResult != null)
			{
				iStyleID = (int)objResult;
			}
			if (iStyleID == -1) // Meaning: SQL query Failed!
			{
				AppendHtmlTotalFeedbackMessage("Style Not Imported", 
					"An error occurred obtaining the ID from the newly created style.", 
					"The imported Style was not created.", 
					"", 
					"", 
					userHash, responseBodyArrayList); 
				return;
			}

			// Import Style text into database one record at a time.
			bool success = false;
			success = importFromArrayListIntoTable(iStyleID, false, true, false,
				importFromArrayList,
				"Styles", "Style", null, null, null, null, null, null, null, 
				null, null, userHash, responseBodyArrayList);

			if (!success)
			{
				Response.Write("<p>Style Not Imported");
				Response.Write("<br>An error occurred reading values into the Styles table.");
				Response.Write("<br>The imported Style was not created.");
				Response.Write("<br>The input file probably has been corrupted.");
				Response.Flush(); 
				sql = "delete from StyleIndex where StyleID = " + iStyleID;
				count = SubmitSQLExecuteNonQuery(sql, userHash);
				sql = "delete from Styles where StyleID = " + iStyleID;
				count = SubmitSQLExecuteNonQuery(sql, userHash);
				return;			
			}
			else
			{
				feedback = "The Style named \"" + HttpUtility.HtmlEncode(sTitle) + "\"";
				string s_temp = "has been imported into StyleID " + iStyleID + ".";
				Response.Write("<p>" + feedback);
				Response.Write("<br>" + s_temp);
				Response.Flush();
			}
		} // END importStyle().







		// EXPORTING DATA FROM SERF
		//
		// This set of methods is invoked when a user with Level >= 3 submits a request on the
		// ExportStyle.aspx page which has a <form> that invokes METHOD=ExportStyle. 

		//-----------------------exportStyle()-----------------------
		public void exportStyle(Hashtable userHash, ArrayList responseBodyArrayList)
		// This method exports a Style, (whose ID is input by the user on the ExportStyle.aspx form) 
		// from the Serf database into a file which can be fetched over the Web.
		{ // BEGIN exportStyle()...
			int level = (int)userHash["Level"];
			HttpRequest dataInputRequestObject = (HttpRequest)userHash["HttpRequest"];
			string sStyleID = dataInputRequestObject["StyleID"];
			bool bExistsBlankFields = false;
			if (sStyleID == null || sStyleID.Length == 0)
			{
				bExistsBlankFields = true;
			}
			if (bExistsBlankFields)
			{
				AppendHtmlTotalFeedbackMessage("Export a Style", 
					"You left a field blank on the Export Style page.", 
					"The style cannot be exported.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}
			if (level >= 3)
			{
				// Team teachers are not permitted to export styles.
				AppendHtmlTotalFeedbackMessage("Export a Style", 
					"You cannot export this style at your current level of access.", 
					"Contact your Serf system staff if you want to become", 
					"authorized to export this style.", 
					"", userHash, responseBodyArrayList);
				return;
			}
			exportSpecificStyle(sStyleID.ToString(), userHash, responseBodyArrayList);
		} // END exportStyle()...



		//-----------------------exportSpecificStyle()-----------------------
		public void exportSpecificStyle(string sStyleID, Hashtable userHash, 
			ArrayList responseBodyArrayList)
		// NOTE: This method was hard coded for 3 columns on the Styles table, documented below.
		// The 3 columns are StyleID, Parameter, and Value.
		//
		// This method exports the Style specified with sStyleID, as found in the Serf database.
		// It outputs an HTML session to the user's Web browser with a link to the exported Style.
		{ // BEGIN exportSpecificStyle()...
			int level = (int)userHash["Level"];
			int userID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];
			string sSqlSelect = null;
			string sFeedback = null;
			string sTitle = "";

			sFeedback = "";

			int iStyleID;
			if (!int.TryParse(sStyleID, out iStyleID))
			{
				AppendHtmlTotalFeedbackMessage("Export a Style Problem",
					"An SQL Error occurred while retrieving this Style.",
					"Please inform your Serf system staff of this problem.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// Get the Title of specified Style.
			sSqlSelect = "select Title from StyleIndex where StyleID = " + iStyleID;
			object objResult = SubmitSqlExecuteScalar(sSqlSelect, userHash);
			if (objResult != null)
			{
				sTitle = (string)objResult;
				sTitle = sTitle.Trim();
			}

			// Retrieve the style entries from the database...
			ArrayList ParameterArrayList = new ArrayList();
			ArrayList ValueArrayList = new ArrayList();
			sSqlSelect = "Select * from Styles where StyleID = " + iStyleID + " order by Parameter";
			SqlDataReader sqldr = SubmitSqlExecuteReader(sSqlSelect, true, userHash);
			if (sqldr == null)
			{
				AppendHtmlTotalFeedbackMessage("Export a Style Problem",
					"An SQL Error occurred while retrieving this Style.",
					"Please inform your Serf system staff of this problem.", 
					"", "", userHash, responseBodyArrayList);
				return;
			}
			while (sqldr.Read())
			{
				sFeedback = (string)sqldr["Parameter"];
				if (sFeedback != null)
				{
					sFeedback = sFeedback.Trim();
				}
				else
				{
					sFeedback = "";
				}
				ParameterArrayList.Add(sFeedback);
				sFeedback = (string)sqldr["Value"];
				if (sFeedback != null)
				{
					sFeedback = sFeedback.Trim();
				}
				else
				{
					sFeedback = "";
				}
				ValueArrayList.Add(sFeedback);			
			}
			sqldr.Close();

			// Create the outputFileArrayList with startup comments and boundary conditions for exported file.
			ArrayList outputFileArrayList = new ArrayList(); 
			sFeedback = "Serf Exported Style\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			string sObjectDescriptor;
			sObjectDescriptor = "     Title: ";
			sFeedback = ConvertHtmlHexCodesToChars(sTitle, false);
			this.AppendHtmlStringForExport(sFeedback, sObjectDescriptor, outputFileArrayList, userHash);

			sFeedback = "   Columns: " + 3 + "\r";
			outputFileArrayList.Add(sFeedback);
			outputFileArrayList.Add("\r");

			int i;
			string sParameter, sValue;
			for (i = 0; i < ParameterArrayList.Count; i++)
			{				
				sFeedback = "  StyleID: " + sStyleID; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sParameter = (string)ParameterArrayList[i]; 
				sFeedback = "Parameter: " + sParameter; 
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFeedback, false, outputFileArrayList);
				sValue = (string)ValueArrayList[i]; 
				sObjectDescriptor = "    Value: ";
				if (sValue.StartsWith("~~file~~"))
				{
					AppendHtmlLongStringForExport(sValue.Substring(8), sObjectDescriptor, userHash, outputFileArrayList);
				}
				else
				{
					AppendHtmlStringForExport(sValue, sObjectDescriptor, outputFileArrayList, userHash);
				}
				outputFileArrayList.Add("\r");

			}

			// Write outputFileArrayList to a local text file which can be fetched over the WWW.
			concludeExportByWritingOutFileAndConcludingMessage(outputFileArrayList, 
				iCourseID, userID, "ExportedStyleID", 
				Convert.ToInt32(sStyleID), userHash, responseBodyArrayList);
			return;

		} // END exportSpecificStyle().


	} // END class ImportExport.
} // END namespace Serf.
