/*
 * Turns modules, pools, test items and diagnoses into lines of an export file, and reads such
 * files back into the database under new IDs; it also holds helpers for fixed-column or
 * breaker-separated data, the config file and fetching a URL. Exporting starts from exportModule
 * or exportPoolOrTestItem: the module step returns its pool IDs, the pools return their item IDs,
 * and the items return their diagnosis IDs, so each object is written once after the objects that
 * name it. Every section is a header line, a blank line, a Title line, a Columns line and then the
 * records, each record being "Column: value" lines followed by a blank line. Importing a syllabus
 * splits the file at its headers and feeds each section to importFromArrayListIntoTable. The
 * old-to-new ID lists are shared across those calls: a module section creates rows for the pools
 * it names, and each pool's own section is imported only when that pool was named first.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Serf
{
	public partial class ImportExport : Utility
	{
		//<summary>a horizontal rule between archived records</summary>
		public void AppendHtmlHorizontalRule(ArrayList responseBodyArrayList)
		{
			// Elements of export lists end with a lone CR, which PutArrayListToFile turns into
			// CRLF.
			responseBodyArrayList.Add("<hr>\r");
		}

		//<summary>replaces each tab with iSpacesPerTab spaces</summary>
		public string ConvertTabsToSpaces(string sText, int iSpacesPerTab, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sText == null)
			{
				return "";
			}
			// With 4 spaces per tab, "a\tb" becomes "a    b"; with 0, tabs are simply removed.
			return sText.Replace("\t", new string(' ', iSpacesPerTab));
		}

		//<summary>one line of an export file: the descriptor, then the text with its line breaks coded so that it stays one line</summary>
		public void AppendHtmlStringForExport(string sText, string sObjectDescriptor, ArrayList outputFileArrayList, Hashtable userHash)
		{
			if (sText == null)
			{
				sText = "";
			}
			// Coding CR and LF as &#13; and &#10; keeps a multi-line value on one line, and
			// importFromArrayListIntoTable turns them back. For example, "x\r\ny" with descriptor
			// "Title: " gives "Title: x&#13;&#10;y\r".
			outputFileArrayList.Add(sObjectDescriptor + sText.Replace("\r", "&#13;").Replace("\n", "&#10;") + "\r");
		}

		//<summary>as AppendHtmlStringForExport, for a long string kept in segments (sLongStringName is the name after "~~file~~")</summary>
		public void AppendHtmlLongStringForExport(string sLongStringName, string sObjectDescriptor, Hashtable userHash, ArrayList outputFileArrayList)
		{
			// The segments are read with a scratch list in place of the page, so any HTML that the
			// read appends is never shown.
			string sText = GetSegmentsFromLongStringIntoString(sLongStringName, true, userHash, new ArrayList());
			AppendHtmlStringForExport(sText, sObjectDescriptor, outputFileArrayList, userHash);
		}

		//<summary>writes the lines of an export file; each element is one line (a trailing CR is its line end)</summary>
		public bool PutArrayListToFile(ArrayList outputFileArrayList, string sPath, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			try
			{
				// false means an existing file at sPath is overwritten, not appended to.
				using (StreamWriter streamWriter = new StreamWriter(sPath, false))
				{
					foreach (object oLine in outputFileArrayList)
					{
						// Every trailing CR is trimmed before CRLF is added, so each line ends
						// exactly once whether or not it carried its CR, and a bare "\r" element
						// becomes an empty line. A non-string element throws here and is reported
						// below.
						streamWriter.Write(((string)oLine).TrimEnd('\r') + "\r\n");
					}
				}
			}
			catch (Exception e)
			{
				// The exception text is HTML-encoded before it goes onto the page, and false tells
				// the caller that no complete file was written.
				responseBodyArrayList.Add("<p>The export file could not be written: " + HttpUtility.HtmlEncode(e.Message));
				return false;
			}
			return true;
		}

		//<summary>reads every "name = value" line of Serf.config into the hash (lines starting with # are comments)</summary>
		public void readConfigFileIntoHash(Hashtable configHash, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// With no config file name or no such file, the hash is left as it was.
			if ((c.sFilenameOfSerfConfig == null) || !File.Exists(c.sFilenameOfSerfConfig))
			{
				return;
			}
			foreach (string sLine in File.ReadAllLines(c.sFilenameOfSerfConfig))
			{
				string sTrimmed = sLine.Trim();
				int iEquals = sTrimmed.IndexOf('=');
				// iEquals < 1 skips lines with no '=' as well as lines starting with '=', which
				// would have an empty name. "Port = 80" gives the key "Port" and the value "80",
				// and a later line with the same name overwrites the earlier one.
				if (sTrimmed.StartsWith("#") || (iEquals < 1))
				{
					continue;
				}
				configHash[sTrimmed.Substring(0, iEquals).Trim()] = sTrimmed.Substring(iEquals + 1).Trim();
			}
		}

		//<summary>true when the text is not a whole number from iLow to iHigh</summary>
		public bool numericValueOfStringExceedsBounds(string sValue, int iLow, int iHigh)
		{
			int iValue;
			// Null, blank or non-integer text counts as out of bounds. For example, "12" with
			// bounds 1 to 10 gives true, while " 7 " gives false because the text is trimmed
			// before parsing.
			if ((sValue == null) || !int.TryParse(sValue.Trim(), out iValue))
			{
				return true;
			}
			return (iValue < iLow) || (iValue > iHigh);
		}

		//<summary>a leader, breaker or terminator setting: a character code ("9" is a tab, "0" is none) or the character itself</summary>
		string CharacterOfSetting(string sSetting)
		{
			int iCode;
			if ((sSetting == null) || (sSetting.Length == 0))
			{
				return "";
			}
			// Any text that parses as an integer is read as a character code, so "9" gives a tab,
			// "0" gives nothing, and a setting of "5" means code 5 rather than the digit. Text
			// that does not parse, such as "|", is used as it stands.
			if (int.TryParse(sSetting, out iCode))
			{
				return (iCode == 0) ? "" : ((char)iCode).ToString();
			}
			return sSetting;
		}

		//<summary>adds one data element to an exported line: padded out to its starting column, fitted to its
		//columns with the chosen justification, between its leader and terminator, then the lines to feed</summary>
		public string addElementToExportString(string sValue, string sOutItem, string sStartColumn, string sEndColumn,
			string sLeader, string sTerminator, string sLinesToFeed, string sJustify, Hashtable userHash)
		{
			int iStartColumn = 0;
			int iEndColumn = 0;
			int iLinesToFeed = 0;
			// A setting that fails to parse leaves 0, which means no start column, no width and no
			// line feeds.
			int.TryParse(sStartColumn, out iStartColumn);
			int.TryParse(sEndColumn, out iEndColumn);
			int.TryParse(sLinesToFeed, out iLinesToFeed);
			if (sValue == null)
			{
				sValue = "";
			}
			// the starting column counts from 1 within the current line
			int iLineStart = sOutItem.LastIndexOf('\n') + 1;
			// Spaces are added until the current line holds iStartColumn - 1 characters, so the
			// value starts in that column. A line that is already longer is not cut. For example,
			// the line "AB" with start 5 becomes "AB  ", and the value lands in column 5.
			if (iStartColumn > 0)
			{
				while (sOutItem.Length - iLineStart < iStartColumn - 1)
				{
					sOutItem += " ";
				}
			}
			// The width applies only when both columns are set and the end is not before the
			// start. With columns 5 to 8 the width is 4: "Smith" is cut to "Smit", while "Al"
			// becomes "  Al" when right-justified and "Al  " otherwise.
			if ((iStartColumn > 0) && (iEndColumn >= iStartColumn))
			{
				int iWidth = iEndColumn - iStartColumn + 1;
				if (sValue.Length > iWidth)
				{
					sValue = sValue.Substring(0, iWidth);
				}
				else if ((sJustify != null) && (sJustify.ToLower().CompareTo("right") == 0))
				{
					sValue = sValue.PadLeft(iWidth);
				}
				else
				{
					sValue = sValue.PadRight(iWidth);
				}
			}
			// The leader and terminator sit outside the fitted width, so they shift any later
			// columns on the same line.
			sOutItem += CharacterOfSetting(sLeader) + sValue + CharacterOfSetting(sTerminator);
			for (int i = 0; i < iLinesToFeed; i++)
			{
				// Each line fed adds CRLF, so the next element's column count starts after the
				// last '\n' found above.
				sOutItem += "\r\n";
			}
			return sOutItem;
		}

		//<summary>takes one field out of a line of imported data: by its columns when a starting column is given,
		//otherwise as the iFieldNumber'th field between breakers, cut at the terminator; null (with a message) when absent</summary>
		public string parseFieldForImport(string sLine, int iStartColumn, int iEndColumn, int iFieldNumber,
			string sBreaker, string sTerminator, bool bRemoveHyphens, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sField = null;
			if (sLine == null)
			{
				sLine = "";
			}
			// Columns count from 1. If the line is shorter than the start column, the field stays
			// null and is reported as missing below.
			if (iStartColumn > 0)
			{
				if (sLine.Length >= iStartColumn)
				{
					// The field runs to the end of the line and is cut to the column width only
					// when the line is long enough. For "ABCDEFG", columns 3 to 5 give "CDE",
					// while columns 3 to 20 give "CDEFG".
					int iLength = sLine.Length - (iStartColumn - 1);
					if ((iEndColumn >= iStartColumn) && (iEndColumn - iStartColumn + 1 < iLength))
					{
						iLength = iEndColumn - iStartColumn + 1;
					}
					sField = sLine.Substring(iStartColumn - 1, iLength);
				}
			}
			else
			{
				string sBreakerChar = CharacterOfSetting(sBreaker);
				// Without a field number or a breaker, the whole line is the field.
				if ((iFieldNumber > 0) && (sBreakerChar.Length > 0))
				{
					string[] sFields = sLine.Split(new string[] { sBreakerChar }, StringSplitOptions.None);
					// A field number past the last field leaves the field null. For example,
					// "a,b,c" with breaker "," and field 2 gives "b", while field 4 gives null.
					if (iFieldNumber <= sFields.Length)
					{
						sField = sFields[iFieldNumber - 1];
					}
				}
				else
				{
					sField = sLine;
				}
			}
			if (sField != null)
			{
				string sTerminatorChar = CharacterOfSetting(sTerminator);
				// The field is cut at the first terminator, then hyphens are removed if asked,
				// then it is trimmed. For example, "555-1234;x" with terminator ";" and hyphen
				// removal gives "5551234".
				if ((sTerminatorChar.Length > 0) && (sField.IndexOf(sTerminatorChar) != -1))
				{
					sField = sField.Substring(0, sField.IndexOf(sTerminatorChar));
				}
				if (bRemoveHyphens)
				{
					sField = sField.Replace("-", "");
				}
				sField = sField.Trim();
			}
			// A field that is empty after trimming counts as missing as well. The message shows
			// the HTML-encoded line, and the caller gets null.
			if ((sField == null) || (sField.Length == 0))
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A field could not be found in this line of the imported data: " + HttpUtility.HtmlEncode(sLine), true, responseBodyArrayList);
				return null;
			}
			return sField;
		}

		//<summary>fetches a URL over HTTP into lines, each with its line end; false when nothing came back (with a message unless bQuietly)</summary>
		public bool getFileFromSocketIntoArrayList(bool bQuietly, string sUrl, ArrayList receiveArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sContent = null;
			try
			{
				HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(sUrl);
				// The timeout is in milliseconds, so the request gives up after 30 seconds.
				webRequest.Timeout = 30000;
				using (WebResponse webResponse = webRequest.GetResponse())
				using (StreamReader streamReader = new StreamReader(webResponse.GetResponseStream()))
				{
					sContent = streamReader.ReadToEnd();
				}
			}
			catch (Exception e)
			{
				// Any failure to connect or read returns false; the message is left out when
				// bQuietly is set.
				if (!bQuietly)
				{
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The address " + HttpUtility.HtmlEncode(sUrl) + " could not be read: " + HttpUtility.HtmlEncode(e.Message), true, responseBodyArrayList);
				}
				return false;
			}
			// An empty body also returns false, but with no message even when bQuietly is off.
			if ((sContent == null) || (sContent.Length == 0))
			{
				return false;
			}
			// The lookbehind splits after each '\n' and keeps it on its line. Content ending in
			// '\n' therefore also yields a final empty element, so "a\nb\n" gives "a\n", "b\n" and
			// "".
			receiveArrayList.AddRange(System.Text.RegularExpressions.Regex.Split(sContent, "(?<=\n)"));
			return true;
		}

		//<summary>runs a select whose values come as parameters, into a table</summary>
		DataTable SelectRowsWithParameters(string sSql, params SqlParameter[] parameters)
		{
			DataTable dataTable = new DataTable();
			// Each call opens its own connection, which the using block closes.
			using (SqlConnection sqlConnection = new SqlConnection(c.sSqlConnectionString))
			{
				sqlConnection.Open();
				SqlCommand sqlCommand = new SqlCommand(sSql, sqlConnection);
				sqlCommand.Parameters.AddRange(parameters);
				using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
				{
					// Load reads every row into the table before the reader and connection are
					// closed, so the table can be used after the method returns.
					dataTable.Load(sqlDataReader);
				}
			}
			return dataTable;
		}

		//<summary>runs an insert, update or delete whose values come as parameters</summary>
		int ExecuteWithParameters(string sSql, params SqlParameter[] parameters)
		{
			using (SqlConnection sqlConnection = new SqlConnection(c.sSqlConnectionString))
			{
				sqlConnection.Open();
				SqlCommand sqlCommand = new SqlCommand(sSql, sqlConnection);
				sqlCommand.Parameters.AddRange(parameters);
				// The result is the number of rows affected.
				return sqlCommand.ExecuteNonQuery();
			}
		}

		//<summary>writes each row as one "Column: value" line a column, with a blank line after each row</summary>
		void exportRowsIntoArrayList(DataTable dataTable, ArrayList outputFileArrayList, Hashtable userHash)
		{
			// importFromArrayListIntoTable skips every line up to and including this "Columns:"
			// line, so nothing written before it is read back as a column.
			outputFileArrayList.Add("   Columns: " + dataTable.Columns.Count + "\r");
			outputFileArrayList.Add("\r");
			foreach (DataRow dataRow in dataTable.Rows)
			{
				foreach (DataColumn dataColumn in dataTable.Columns)
				{
					// A DBNull is written as an empty value. On import, an empty int or smallint
					// value becomes DBNull again, while an empty text value stays "".
					string sValue = (dataRow[dataColumn] is DBNull) ? "" : dataRow[dataColumn].ToString();
					AppendHtmlStringForExport(sValue, dataColumn.ColumnName + ": ", outputFileArrayList, userHash);
				}
				// The blank line closes a record for the importer.
				outputFileArrayList.Add("\r");
			}
		}

		//<summary>the number in a module name as the syllabus names it ("Module12" or "12")</summary>
		int NumberInName(string sName)
		{
			// Only the first run of digits counts: "Module12" and "12" both give 12, "x1y2" gives
			// 1, and text with no digits gives 0.
			int iStart = 0;
			while ((iStart < sName.Length) && !char.IsDigit(sName[iStart]))
			{
				iStart++;
			}
			int iEnd = iStart;
			while ((iEnd < sName.Length) && char.IsDigit(sName[iEnd]))
			{
				iEnd++;
			}
			return (iEnd > iStart) ? Convert.ToInt32(sName.Substring(iStart, iEnd - iStart)) : 0;
		}

		//<summary>exports a module (its ModuleIndex header and Modules rows); returns the IDs of the pools its sections draw on</summary>
		public ArrayList exportModuleIntoArrayList(string sModuleName, ArrayList outputFileArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList poolArrayList = new ArrayList();
			int iModuleID = NumberInName(sModuleName);
			DataTable indexTable = SelectRowsWithParameters("Select ModuleType, Title from ModuleIndex where ModuleID = @ModuleID", new SqlParameter("@ModuleID", iModuleID));
			// When there is no ModuleIndex row, nothing is written and the list comes back empty,
			// which exportModule reads as the module not being found.
			if (indexTable.Rows.Count == 0)
			{
				return poolArrayList;
			}
			// The importer takes the ID from after "ID=" up to the next space, and the Type from
			// after "Type=" to the end of this header.
			outputFileArrayList.Add("Serf Exported Module ID=" + iModuleID + " Type=" + indexTable.Rows[0]["ModuleType"] + "\r");
			outputFileArrayList.Add("\r");
			// The Title line is the third line of the section (header, blank, title), which is
			// where importSyllabusFromArrayListIntoTable looks for it.
			AppendHtmlStringForExport(ConvertHtmlHexCodesToChars((string)indexTable.Rows[0]["Title"], false), "     Title: ", outputFileArrayList, userHash);
			DataTable moduleTable = SelectRowsWithParameters("Select * from Modules where ModuleID = @ModuleID order by Section", new SqlParameter("@ModuleID", iModuleID));
			exportRowsIntoArrayList(moduleTable, outputFileArrayList, userHash);
			foreach (DataRow dataRow in moduleTable.Rows)
			{
				// Pool 0 is skipped, and each remaining pool ID is kept once, in the order it
				// first appears.
				if ((int)dataRow["PoolID"] != 0)
				{
					AddStringToArrayListIfItIsNotInThereAlready(dataRow["PoolID"].ToString(), poolArrayList);
				}
			}
			return poolArrayList;
		}

		//<summary>exports a pool (header and Pools rows); returns the IDs of its items</summary>
		public ArrayList exportPoolIntoArrayList(string sPoolName, ArrayList outputFileArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList itemArrayList = new ArrayList();
			int iPoolID = NumberInName(sPoolName);
			// Unlike a module, a pool writes its header and title even when it has no Pools rows.
			outputFileArrayList.Add("Serf Exported Pool ID=" + iPoolID + "\r");
			outputFileArrayList.Add("\r");
			AppendHtmlStringForExport(ConvertHtmlHexCodesToChars(new Item().GetPoolTitle("" + iPoolID, userHash, responseBodyArrayList), false), "     Title: ", outputFileArrayList, userHash);
			DataTable poolTable = SelectRowsWithParameters("Select * from Pools where PoolID = @PoolID order by Position", new SqlParameter("@PoolID", iPoolID));
			exportRowsIntoArrayList(poolTable, outputFileArrayList, userHash);
			foreach (DataRow dataRow in poolTable.Rows)
			{
				AddStringToArrayListIfItIsNotInThereAlready(dataRow["ItemID"].ToString(), itemArrayList);
			}
			return itemArrayList;
		}

		//<summary>exports a test item (header and Items rows); returns the IDs of the diagnoses it names (Parameter 43 keeps one in Feedback)</summary>
		public ArrayList exportItemIntoArrayList(string sItemText, string sItemCategory, ArrayList outputFileArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList diagnosisArrayList = new ArrayList();
			int iItemID = NumberInName(sItemText);
			// Type= comes before ID= here, so the importer cuts the type at the next space.
			outputFileArrayList.Add("Serf Exported Item Type=" + sItemCategory + " ID=" + iItemID + "\r");
			outputFileArrayList.Add("\r");
			AppendHtmlStringForExport(ConvertHtmlHexCodesToChars(GetItemTitle("" + iItemID, userHash, responseBodyArrayList), false), "     Title: ", outputFileArrayList, userHash);
			DataTable itemTable = SelectRowsWithParameters("Select * from Items where ItemID = @ItemID order by Position", new SqlParameter("@ItemID", iItemID));
			exportRowsIntoArrayList(itemTable, outputFileArrayList, userHash);
			foreach (DataRow dataRow in itemTable.Rows)
			{
				// Only rows whose Parameter is 43 and whose Feedback is not null contribute, and
				// the trimmed Feedback text is taken as a diagnosis ID; NumberInName later reads
				// its digits.
				if (((int)dataRow["Parameter"] == 43) && !(dataRow["Feedback"] is DBNull))
				{
					AddStringToArrayListIfItIsNotInThereAlready(((string)dataRow["Feedback"]).Trim(), diagnosisArrayList);
				}
			}
			return diagnosisArrayList;
		}

		//<summary>exports a diagnosis (header and its Diagnoses row)</summary>
		public void exportDiagnosisIntoArrayList(string sDiagnosisText, ArrayList outputFileArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iDiagnosisID = NumberInName(sDiagnosisText);
			DataTable diagnosisTable = SelectRowsWithParameters("Select * from Diagnoses where DiagnosisID = @DiagnosisID", new SqlParameter("@DiagnosisID", iDiagnosisID));
			outputFileArrayList.Add("Serf Exported Diagnosis ID=" + iDiagnosisID + "\r");
			outputFileArrayList.Add("\r");
			// A missing Diagnoses row still gets a header and an empty title, and its Columns line
			// shows the table's columns with no records.
			AppendHtmlStringForExport((diagnosisTable.Rows.Count == 0) ? "" : ConvertHtmlHexCodesToChars((string)diagnosisTable.Rows[0]["Title"], false), "     Title: ", outputFileArrayList, userHash);
			exportRowsIntoArrayList(diagnosisTable, outputFileArrayList, userHash);
		}

		//<summary>exports the pools, then their items, then those items' diagnoses, after what is already in the file</summary>
		void exportPoolsItemsAndDiagnosesIntoArrayList(ArrayList poolArrayList, ArrayList itemArrayList, ArrayList outputFileArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList diagnosisArrayList = new ArrayList();
			foreach (string sPoolID in poolArrayList)
			{
				// A blank line is written before each section. Item IDs from every pool are added
				// to itemArrayList, which may already hold the single item chosen on the form.
				outputFileArrayList.Add("\r");
				foreach (string sItemID in exportPoolIntoArrayList(sPoolID, outputFileArrayList, userHash, responseBodyArrayList))
				{
					AddStringToArrayListIfItIsNotInThereAlready(sItemID, itemArrayList);
				}
			}
			foreach (string sItemID in itemArrayList)
			{
				outputFileArrayList.Add("\r");
				// GetItemCategory supplies the Type= value of the item header.
				foreach (string sDiagnosisID in exportItemIntoArrayList(sItemID, "" + GetItemCategory(sItemID, userHash), outputFileArrayList, userHash, responseBodyArrayList))
				{
					AddStringToArrayListIfItIsNotInThereAlready(sDiagnosisID, diagnosisArrayList);
				}
			}
			// Diagnoses are written after all items, so a diagnosis named by several items is
			// exported only once.
			foreach (string sDiagnosisID in diagnosisArrayList)
			{
				outputFileArrayList.Add("\r");
				exportDiagnosisIntoArrayList(sDiagnosisID, outputFileArrayList, userHash, responseBodyArrayList);
			}
		}

		//<summary>exportModule (the Export an Examination/Strand/Survey/Diagnostic forms): the chosen ModuleID with its pools, items and diagnoses</summary>
		public void exportModule(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// A missing field becomes "", which NumberInName turns into ID 0.
			int iModuleID = NumberInName("" + request["ModuleID"]);
			ArrayList outputFileArrayList = new ArrayList();
			ArrayList poolArrayList = exportModuleIntoArrayList("" + iModuleID, outputFileArrayList, userHash, responseBodyArrayList);
			if (outputFileArrayList.Count == 0)
			{
				AppendHtmlTotalFeedbackMessage("Export a Module", "The module you chose was not found.", "Nothing was exported.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// The pools, items and diagnoses follow the module's records in the same list.
			exportPoolsItemsAndDiagnosesIntoArrayList(poolArrayList, new ArrayList(), outputFileArrayList, userHash, responseBodyArrayList);
			concludeExportByWritingOutFileAndConcludingMessage(outputFileArrayList, (int)userHash["Course"], (int)userHash["ID"], "ExportedModuleID", iModuleID, userHash, responseBodyArrayList);
		}

		//<summary>exportPool and exportTestItem (the Export a Pool / Test Item forms): the chosen PoolID with its items and diagnoses, or the chosen ItemID with its diagnoses</summary>
		public void exportPoolOrTestItem(bool bPool, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sIDName = bPool ? "PoolID" : "ItemID";
			int iID = NumberInName("" + ((HttpRequest)userHash["HttpRequest"])[sIDName]);
			ArrayList outputFileArrayList = new ArrayList();
			ArrayList idArrayList = new ArrayList();
			idArrayList.Add("" + iID);
			// bPool decides whether the chosen ID starts the pool list or the item list; the other
			// list starts empty.
			exportPoolsItemsAndDiagnosesIntoArrayList(bPool ? idArrayList : new ArrayList(), bPool ? new ArrayList() : idArrayList, outputFileArrayList, userHash, responseBodyArrayList);
			// This drops the blank line written before the first section, so the file begins with
			// that section's header.
			outputFileArrayList.RemoveAt(0);
			concludeExportByWritingOutFileAndConcludingMessage(outputFileArrayList, (int)userHash["Course"], (int)userHash["ID"], "Exported" + sIDName, iID, userHash, responseBodyArrayList);
		}

		//<summary>the column of each imported table that takes the ID of the object being imported</summary>
		static string ParentIDColumnOfTable(string sTable)
		{
			// A table not listed here gives null, and importFromArrayListIntoTable refuses to
			// import into it.
			switch (sTable)
			{
				case "Calendars": return "CalendarID";
				case "Styles": return "StyleID";
				case "Translations": return "TransID";
				case "Modules": return "ModuleID";
				case "Pools": return "PoolID";
				case "Items": return "ItemID";
				case "Diagnoses": return "DiagnosisID";
				case "Events": return "SyllabusID";
			}
			return null;
		}

		//<summary>a new row in an index table that a later part of the import fills in; returns its ID as text</summary>
		string CreateRowForImportedObject(string sIndexTable, string sIDColumn, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Only PoolIndex, ItemIndex and Diagnoses get a placeholder row holding the new ID and
			// the creation time; for any other table only the ID is taken. Pool and item rows are
			// given their owner and title later, and the Diagnoses placeholder is deleted just
			// before the real record is inserted.
			int iNewID = GetIdentityForColumnInTable(sIndexTable, sIDColumn, userHash, responseBodyArrayList);
			string sTimeCreated = new JavaDate().getTime().ToString();
			if (sIndexTable.CompareTo("PoolIndex") == 0)
			{
				ExecuteWithParameters("insert into PoolIndex values (@ID, 0, @Time, '')", new SqlParameter("@ID", iNewID), new SqlParameter("@Time", sTimeCreated));
			}
			else if (sIndexTable.CompareTo("ItemIndex") == 0)
			{
				ExecuteWithParameters("insert into ItemIndex values (@ID, 0, 0, @Time, '')", new SqlParameter("@ID", iNewID), new SqlParameter("@Time", sTimeCreated));
			}
			else if (sIndexTable.CompareTo("Diagnoses") == 0)
			{
				ExecuteWithParameters("insert into Diagnoses values (@ID, 0, @Time, 0, 0, 0, 0, '', '')", new SqlParameter("@ID", iNewID), new SqlParameter("@Time", sTimeCreated));
			}
			return iNewID.ToString();
		}

		//<summary>the new ID for an old one: taken from the lists, or made (and added to them) when the old one is new</summary>
		string NewIDForOldID(string sOldID, ArrayList oldIDArrayList, ArrayList newIDArrayList, string sIndexTable, string sIDColumn,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Empty or "0" IDs, and calls without lists, keep the old ID. This is how modules keep
			// naming their existing pools when the pool lists are null.
			if ((oldIDArrayList == null) || (newIDArrayList == null) || (sOldID.Trim().Length == 0) || (sOldID.Trim().CompareTo("0") == 0))
			{
				return sOldID;
			}
			// An old ID seen before returns the same new ID, so a pool named by two modules
			// becomes one new pool. For example, once old 17 has been mapped to 240, every later
			// 17 also gives 240.
			int iIndex = oldIDArrayList.IndexOf(sOldID.Trim());
			if (iIndex != -1)
			{
				return (string)newIDArrayList[iIndex];
			}
			string sNewID = CreateRowForImportedObject(sIndexTable, sIDColumn, userHash, responseBodyArrayList);
			oldIDArrayList.Add(sOldID.Trim());
			newIDArrayList.Add(sNewID);
			return sNewID;
		}

		//<summary>
		//Reads the records of an exported object (after its "Columns:" line, one "Column: value" line a column,
		//a blank line after each record) into sTable, as rows of the object iNewID. IDs that the records name are
		//renumbered: a module's pools (lists 1), a pool's items (lists 1), an item's diagnoses (lists 1, Parameter 43),
		//a calendar's dates. A diagnosis takes the given owner and time. False (with a message) when a record is bad.
		//</summary>
		public bool importFromArrayListIntoTable(int iNewID, bool bAppendColumnNames, bool bShowErrorMessages, bool bHasExpandedLines,
			ArrayList fromArrayList, string sTable, string sObjectTag,
			ArrayList oldIDArrayList1, ArrayList newIDArrayList1, ArrayList oldIDArrayList2, ArrayList newIDArrayList2,
			ArrayList oldIDArrayList3, ArrayList newIDArrayList3,
			string sTitle, string sOwnerID, string sTimeCreated, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// the table's columns and their types
			Hashtable columnTypeHash = new Hashtable();
			// Column names are lowercased so that the names in the records match them whatever
			// their case.
			DataTable columnTable = SelectRowsWithParameters("Select COLUMN_NAME, DATA_TYPE from INFORMATION_SCHEMA.COLUMNS where TABLE_NAME = @TableName",
				new SqlParameter("@TableName", sTable));
			foreach (DataRow dataRow in columnTable.Rows)
			{
				columnTypeHash[((string)dataRow["COLUMN_NAME"]).ToLower()] = ((string)dataRow["DATA_TYPE"]).ToLower();
			}
			string sParentIDColumn = ParentIDColumnOfTable(sTable);
			// With no such table, or a table that has no parent ID column, nothing is imported.
			if ((columnTypeHash.Count == 0) || (sParentIDColumn == null))
			{
				if (bShowErrorMessages)
				{
					AppendHtmlTotalFeedbackMessage("Import Problem", "Serf cannot import into the " + sTable + " table.", "", "", "", userHash, responseBodyArrayList);
				}
				return false;
			}

			// gather the records
			ArrayList recordArrayList = new ArrayList();
			ArrayList currentNames = null;
			ArrayList currentValues = null;
			bool bColumnsSeen = false;
			// The loop runs one step past the end with an empty line, so the last record is stored
			// even when the file has no blank line after it.
			for (int i = 0; i <= fromArrayList.Count; i++)
			{
				string sLine = (i < fromArrayList.Count) ? (string)fromArrayList[i] : "";
				sLine = sLine.TrimEnd('\r', '\n');
				if (sLine.StartsWith("<"))
				{
					// a line written through AppendHtmlText may come wrapped in markup
					sLine = System.Text.RegularExpressions.Regex.Replace(sLine, "^(<[^>]*>)+|(<[^>]*>)+$", "");
				}
				// The header, blank and Title lines before "Columns:" are skipped, so they are
				// never inserted as columns.
				if (!bColumnsSeen)
				{
					bColumnsSeen = sLine.Trim().StartsWith("Columns:");
					continue;
				}
				int iColon = sLine.IndexOf(':');
				// A blank line, or one with no colon, closes the current record; several blank
				// lines in a row add no empty records.
				if (sLine.Trim().Length == 0 || iColon == -1)
				{
					if (currentNames != null)
					{
						recordArrayList.Add(new ArrayList[] { currentNames, currentValues });
					}
					currentNames = null;
					currentValues = null;
					continue;
				}
				if (currentNames == null)
				{
					currentNames = new ArrayList();
					currentValues = new ArrayList();
				}
				string sValue = sLine.Substring(iColon + 1);
				// Only the single space written after the colon is dropped, so the value keeps any
				// leading spaces of its own; after that, the CR and LF codes are turned back into
				// characters.
				if (sValue.StartsWith(" "))
				{
					sValue = sValue.Substring(1);
				}
				currentNames.Add(sLine.Substring(0, iColon).Trim());
				currentValues.Add(sValue.Replace("&#13;", "\r").Replace("&#10;", "\n"));
			}

			// insert each record
			int iRecord = 0;
			foreach (ArrayList[] record in recordArrayList)
			{
				iRecord++;
				ArrayList names = record[0];
				ArrayList values = record[1];
				StringBuilder columnList = new StringBuilder();
				StringBuilder valueList = new StringBuilder();
				ArrayList parameterList = new ArrayList();
				// This holds the position of the Parameter column when its value is 43.
				int iParameter43 = -1;
				for (int j = 0; j < names.Count; j++)
				{
					string sName = (string)names[j];
					string sValue = (string)values[j];
					string sType = (string)columnTypeHash[sName.ToLower()];
					// A column the table lacks stops the whole import, and rows inserted for
					// earlier records stay in the table.
					if (sType == null)
					{
						if (bShowErrorMessages)
						{
							AppendHtmlTotalFeedbackMessage("Import Problem", "The imported " + sObjectTag + " names a column that the " + sTable + " table does not have:", HttpUtility.HtmlEncode(sName), "The input file probably has been corrupted.", "", userHash, responseBodyArrayList);
						}
						return false;
					}
					// In every record the parent ID column takes the new object's ID; for example,
					// each Modules row gets the new ModuleID.
					if (sName.ToLower().CompareTo(sParentIDColumn.ToLower()) == 0)
					{
						sValue = iNewID.ToString();
					}
					else if ((sTable.CompareTo("Calendars") == 0) && (sName.ToLower().CompareTo("dateid") == 0))
					{
						// Each Calendars or Events row gets a fresh DateID or EventID.
						sValue = GetIdentityForColumnInTable("Calendars", "DateID", userHash, responseBodyArrayList).ToString();
					}
					else if ((sTable.CompareTo("Events") == 0) && (sName.ToLower().CompareTo("eventid") == 0))
					{
						sValue = GetIdentityForColumnInTable("Events", "EventID", userHash, responseBodyArrayList).ToString();
					}
					else if ((sTable.CompareTo("Modules") == 0) && (sName.ToLower().CompareTo("poolid") == 0))
					{
						// A module's PoolID and a pool's ItemID are mapped through lists 1, so
						// these rows get new pools and items when the lists are given.
						sValue = NewIDForOldID(sValue, oldIDArrayList1, newIDArrayList1, "PoolIndex", "PoolID", userHash, responseBodyArrayList);
					}
					else if ((sTable.CompareTo("Pools") == 0) && (sName.ToLower().CompareTo("itemid") == 0))
					{
						sValue = NewIDForOldID(sValue, oldIDArrayList1, newIDArrayList1, "ItemIndex", "ItemID", userHash, responseBodyArrayList);
					}
					else if ((sTable.CompareTo("Items") == 0) && (sName.ToLower().CompareTo("parameter") == 0) && (sValue.Trim().CompareTo("43") == 0))
					{
						iParameter43 = j;
					}
					else if ((sTable.CompareTo("Diagnoses") == 0) && (sName.ToLower().CompareTo("ownerid") == 0) && (sOwnerID != null))
					{
						sValue = sOwnerID;
					}
					else if ((sTable.CompareTo("Diagnoses") == 0) && (sName.ToLower().CompareTo("timecreated") == 0) && (sTimeCreated != null))
					{
						sValue = sTimeCreated;
					}
					else if ((sTable.CompareTo("Diagnoses") == 0) && (sName.ToLower().CompareTo("title") == 0) && (sTitle != null) && (sTitle.Length > 0))
					{
						sValue = sTitle;
					}
					values[j] = sValue;
				}
				// The Type and Heading names must match exactly in case. The commas around the
				// list mean that, for example, a Type of "1" or "191" does not match "19".
				int iType = names.IndexOf("Type");
				int iHeading = names.IndexOf("Heading");
				if ((sTable.CompareTo("Events") == 0) && (iType != -1) && (iHeading != -1)
					&& (",19,20,28,29,".IndexOf("," + ((string)values[iType]).Trim() + ",") != -1))
				{
					// a module event's heading is its ModuleID
					values[iHeading] = TranslateOldValueIntoNewValue(((string)values[iHeading]).Trim(), oldIDArrayList2, newIDArrayList2);
				}
				// Feedback is mapped after the loop because the Feedback column may come before or
				// after Parameter in the record.
				if (iParameter43 != -1)
				{
					int iFeedback = names.IndexOf("Feedback");
					if (iFeedback != -1)
					{
						values[iFeedback] = NewIDForOldID((string)values[iFeedback], oldIDArrayList1, newIDArrayList1, "Diagnoses", "DiagnosisID", userHash, responseBodyArrayList);
					}
				}
				for (int j = 0; j < names.Count; j++)
				{
					string sName = (string)names[j];
					string sValue = (string)values[j];
					string sType = (string)columnTypeHash[sName.ToLower()];
					object oValue = sValue;
					// Only int and smallint values are converted: empty becomes DBNull and text
					// that is not a number stops the import. Values for every other column type
					// are passed as strings.
					if ((sType == "int") || (sType == "smallint"))
					{
						int iValue;
						if (sValue.Trim().Length == 0)
						{
							oValue = DBNull.Value;
						}
						else if (int.TryParse(sValue.Trim(), out iValue))
						{
							oValue = (sType == "smallint") ? (object)(short)iValue : (object)iValue;
						}
						else
						{
							if (bShowErrorMessages)
							{
								AppendHtmlTotalFeedbackMessage("Import Problem", "Record " + iRecord + " of the imported " + sObjectTag + " has a value that is not a number:", HttpUtility.HtmlEncode(sName + ": " + sValue), "The input file probably has been corrupted.", "", userHash, responseBodyArrayList);
							}
							return false;
						}
					}
					// The columns and their parameters @p0, @p1, and so on are listed in the same
					// order. Each column name was matched against sTable's columns above.
					columnList.Append((j > 0 ? ", " : "") + sName);
					valueList.Append((j > 0 ? ", " : "") + "@p" + j);
					parameterList.Add(new SqlParameter("@p" + j, oValue));
				}
				try
				{
					if (sTable.CompareTo("Diagnoses") == 0)
					{
						// the row made when the item that names this diagnosis was imported
						ExecuteWithParameters("delete from Diagnoses where DiagnosisID = @ID", new SqlParameter("@ID", iNewID));
					}
					// Each record becomes one insert.
					ExecuteWithParameters("insert into " + sTable + " (" + columnList + ") values (" + valueList + ")", (SqlParameter[])parameterList.ToArray(typeof(SqlParameter)));
				}
				catch (SqlException e)
				{
					if (bShowErrorMessages)
					{
						AppendHtmlTotalFeedbackMessage("Import Problem", "Record " + iRecord + " of the imported " + sObjectTag + " could not be stored:", HttpUtility.HtmlEncode(e.Message), "", "", userHash, responseBodyArrayList);
					}
					return false;
				}
			}
			// With no "Columns:" line the result is false, and no message is given; a section with
			// a Columns line but no records returns true.
			return bColumnsSeen;
		}

		//<summary>
		//Reads an exported syllabus into the Events table of the new syllabus. With bUseNoExistingPools the
		//exams, modules, pools, items and diagnoses exported with it are made anew (as importModule does);
		//with bUsePoolOption3 only the modules are made anew, on the same pools; otherwise the events keep
		//naming the same modules. Returns "" when it worked, otherwise what went wrong.
		//</summary>
		public string importSyllabusFromArrayListIntoTable(int iSyllabusID, string sInstructor, bool bUseNoExistingPools, bool bUsePoolOption3,
			ArrayList syllabusLines, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iStart = findStartOfExportedObject(syllabusLines);
			if (iStart == -1)
			{
				// findStartOfExportedObject returning -1 means no syllabus was found in the file.
				return "The file holds no exported syllabus.";
			}
			// the file's sections: the syllabus first, then each object exported with it
			ArrayList sectionArrayList = new ArrayList();
			ArrayList currentSection = null;
			for (int i = iStart; i < syllabusLines.Count; i++)
			{
				string sLine = (string)syllabusLines[i];
				// Any line containing "serf exported", in any case, starts a new section; section
				// 0 is the syllabus.
				if (sLine.ToLower().IndexOf("serf exported") != -1)
				{
					currentSection = new ArrayList();
					sectionArrayList.Add(currentSection);
				}
				currentSection.Add(sLine);
			}
			ArrayList errorArrayList = new ArrayList();
			ArrayList moduleOldIDArrayList = new ArrayList();
			ArrayList moduleNewIDArrayList = new ArrayList();
			// The pool lists are null unless every object is to be made anew, so with option 3 the
			// new modules keep naming the existing pools.
			ArrayList poolOldIDArrayList = bUseNoExistingPools ? new ArrayList() : null;
			ArrayList poolNewIDArrayList = bUseNoExistingPools ? new ArrayList() : null;
			ArrayList itemOldIDArrayList = new ArrayList();
			ArrayList itemNewIDArrayList = new ArrayList();
			ArrayList diagnosisOldIDArrayList = new ArrayList();
			ArrayList diagnosisNewIDArrayList = new ArrayList();
			string sTimeCreated = new JavaDate().getTime().ToString();
			// The owner given in sInstructor must be an integer.
			int iOwnerID = Convert.ToInt32(sInstructor);
			bool bImported = true;
			// Only the sections after the syllabus are handled here, and only when new modules are
			// wanted; the loop stops at the first failed import.
			for (int i = 1; (i < sectionArrayList.Count) && (bUseNoExistingPools || bUsePoolOption3) && bImported; i++)
			{
				ArrayList section = (ArrayList)sectionArrayList[i];
				string sHeader = (string)section[0];
				// The ID is the text after "ID=" up to the next space. For example, "Serf Exported
				// Item Type=2 ID=57" gives "57", and "Serf Exported Module ID=12 Type=3" gives
				// "12".
				string sOldID = sHeader.Substring(sHeader.IndexOf("ID=") + 3).Split(' ')[0].Trim();
				// The title is the text after "Title: " on the section's third line, if the
				// section has one.
				string sTitle = (section.Count > 2) ? ((string)section[2]).Substring(((string)section[2]).IndexOf("Title: ") + 7) : "";
				if (sHeader.IndexOf("Module") != -1)
				{
					int iNewModuleID = GetIdentityForColumnInTable("ModuleIndex", "ModuleID", userHash, responseBodyArrayList);
					// The module type is everything after "Type=", which is the last field of a
					// module header.
					ExecuteWithParameters("insert into ModuleIndex values (@ID, @Owner, @Type, @Time, @Title)", new SqlParameter("@ID", iNewModuleID),
						new SqlParameter("@Owner", iOwnerID), new SqlParameter("@Type", Convert.ToInt32(sHeader.Substring(sHeader.IndexOf("Type=") + 5).Trim())),
						new SqlParameter("@Time", sTimeCreated), new SqlParameter("@Title", ConvertCriticalCharsToHtmlHexCodes(sTitle)));
					// Mapping the old module ID to the new one lets the syllabus's module events
					// be pointed at the new module below.
					moduleOldIDArrayList.Add(sOldID);
					moduleNewIDArrayList.Add(iNewModuleID.ToString());
					bImported = importFromArrayListIntoTable(iNewModuleID, false, true, false, section, "Modules", "Module",
						poolOldIDArrayList, poolNewIDArrayList, null, null, null, null, sTitle, null, null, userHash, errorArrayList);
				}
				else if ((sHeader.IndexOf("Pool") != -1) && bUseNoExistingPools && (poolOldIDArrayList.IndexOf(sOldID) != -1))
				{
					string sNewPoolID = (string)poolNewIDArrayList[poolOldIDArrayList.IndexOf(sOldID)];
					ExecuteWithParameters("update PoolIndex set OwnerID = @Owner, Title = @Title where PoolID = @ID", new SqlParameter("@Owner", iOwnerID),
						new SqlParameter("@Title", ConvertCriticalCharsToHtmlHexCodes(sTitle)), new SqlParameter("@ID", Convert.ToInt32(sNewPoolID)));
					// The pool's item IDs go through the item lists, so later item sections find
					// their new IDs there.
					bImported = importFromArrayListIntoTable(Convert.ToInt32(sNewPoolID), false, true, false, section, "Pools", "Pool",
						itemOldIDArrayList, itemNewIDArrayList, null, null, null, null, sTitle, null, null, userHash, errorArrayList);
				}
				else if ((sHeader.IndexOf("Item") != -1) && bUseNoExistingPools && (itemOldIDArrayList.IndexOf(sOldID) != -1))
				{
					string sNewItemID = (string)itemNewIDArrayList[itemOldIDArrayList.IndexOf(sOldID)];
					ExecuteWithParameters("update ItemIndex set OwnerID = @Owner, Category = @Category, Title = @Title where ItemID = @ID", new SqlParameter("@Owner", iOwnerID),
						new SqlParameter("@Category", Convert.ToInt32(sHeader.Substring(sHeader.IndexOf("Type=") + 5).Split(' ')[0])),
						new SqlParameter("@Title", ConvertCriticalCharsToHtmlHexCodes(sTitle)), new SqlParameter("@ID", Convert.ToInt32(sNewItemID)));
					// The item's diagnosis IDs go through the diagnosis lists, so the diagnosis
					// sections that follow are matched to the rows made for them.
					bImported = importFromArrayListIntoTable(Convert.ToInt32(sNewItemID), false, true, false, section, "Items", "TestItem",
						diagnosisOldIDArrayList, diagnosisNewIDArrayList, null, null, itemOldIDArrayList, itemNewIDArrayList, sTitle, null, null, userHash, errorArrayList);
				}
				else if ((sHeader.IndexOf("Diagnosis") != -1) && bUseNoExistingPools && (diagnosisOldIDArrayList.IndexOf(sOldID) != -1))
				{
					string sNewDiagnosisID = (string)diagnosisNewIDArrayList[diagnosisOldIDArrayList.IndexOf(sOldID)];
					// A diagnosis takes the new owner and creation time. The empty title keeps the
					// title found in its record.
					bImported = importFromArrayListIntoTable(Convert.ToInt32(sNewDiagnosisID), false, true, false, section, "Diagnoses", "Diagnosis",
						null, null, null, null, null, null, "", sInstructor, sTimeCreated, userHash, errorArrayList);
				}
			}
			// The syllabus records go into Events last, after the modules have been mapped, so
			// module events can name the new modules through lists 2. Errors are collected in
			// errorArrayList rather than on the page.
			if (!bImported || !importFromArrayListIntoTable(iSyllabusID, false, true, false, (ArrayList)sectionArrayList[0], "Events", "Syllabus",
				null, null, moduleOldIDArrayList, moduleNewIDArrayList, null, null, null, null, null, userHash, errorArrayList))
			{
				// The collected messages are joined with spaces and returned as the error text.
				return String.Join(" ", (string[])errorArrayList.ToArray(typeof(string)));
			}
			return "";
		}

		//<summary>importSyllabus (the Import a Syllabus form): a new syllabus with the posted owner and title, read from the posted file</summary>
		public void importSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			string sOwnerID = request["OwnerID"];
			string sTitle = request["Title"];
			string sUseExistingPools = request["UseExistingPools"];
			HttpPostedFile postedFile = request.Files["ImportFrom"];
			int iOwnerID;
			ArrayList syllabusLines = new ArrayList();
			// The import needs a non-empty title, a nonzero numeric owner and a readable posted
			// file.
			if ((sTitle == null) || (sTitle.Trim().Length == 0) || !int.TryParse(sOwnerID, out iOwnerID) || (iOwnerID == 0)
				|| (postedFile == null) || !getPostedFileIntoArrayList(postedFile, syllabusLines))
			{
				AppendHtmlTotalFeedbackMessage("Import a Syllabus", "A field was left blank on the Syllabus Import form.", "The syllabus cannot be imported.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// The Syllabi row is made first so that the imported events have a SyllabusID to
			// belong to.
			int iSyllabusID = GetIdentityForColumnInTable("Syllabi", "SyllabusID", userHash, responseBodyArrayList);
			ExecuteWithParameters("insert into Syllabi values (@ID, @Owner, @Title)", new SqlParameter("@ID", iSyllabusID),
				new SqlParameter("@Owner", iOwnerID), new SqlParameter("@Title", ConvertCriticalCharsToHtmlHexCodes(sTitle)));
			// UseExistingPools "No" makes every object anew, "3" makes only the modules anew, and
			// any other value leaves the events naming the existing modules.
			string sImportError = importSyllabusFromArrayListIntoTable(iSyllabusID, iOwnerID.ToString(), "No".Equals(sUseExistingPools), "3".Equals(sUseExistingPools),
				syllabusLines, userHash, responseBodyArrayList);
			if (sImportError.Length > 0)
			{
				// On an error, the events and the syllabus row made for this import are removed.
				ExecuteWithParameters("delete from Events where SyllabusID = @ID", new SqlParameter("@ID", iSyllabusID));
				ExecuteWithParameters("delete from Syllabi where SyllabusID = @ID", new SqlParameter("@ID", iSyllabusID));
				AppendHtmlTotalFeedbackMessage("Syllabus Not Imported", "An error occurred reading the imported syllabus data into the Events table.",
					"The input file probably has been corrupted.", sImportError, "", userHash, responseBodyArrayList);
				return;
			}
			AppendHtmlTotalFeedbackMessage("Import a Syllabus", "The syllabus named \"" + HttpUtility.HtmlEncode(sTitle) + "\"",
				"has been imported into SyllabusID " + iSyllabusID + ".", "", "", userHash, responseBodyArrayList);
		}
	}
}
