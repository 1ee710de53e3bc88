using System;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

// SystemRequest
// These services allows the administrator to manage Serf itself.

namespace Serf
{
	public partial class SystemRequest : Serf.Utility
	{
		// ***
		// BEGIN restore Serf text files
		// ***

		// *** BEGIN Restore *** restoreSerfTable

		//*
		// This function restores one Serf table from a text file.
		// This function assumes the file will be in [sDirectory][sTableName].bak.
		// This function overwrites the restored table, if it is there to begin with.
		//*

		public void restoreSerfTable(string sTableName, string sDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// This function does not return a value because the process might take more than the HTTP time out limit.
			// Thus outputting a value now to Serf is not fruitful.
			// Instead we write progress to the response and a message to the event log.

			HttpResponse response = (HttpResponse)userHash["HttpResponse"];
			string sOneHtmlTableRowFromDatabase = null;

			JavaDate javaDate = new JavaDate();

			string s = "<p>Serf is restoring the " + sTableName + " table; please wait . . . ";
			response.Write(s);
			response.Flush();

			string sPath = sDirectory + sTableName + ".bak";

			// *** BEGIN BACKWARD COMPATIBILITY
			// Older versions of Serf used other table names, so to restore from an older backup we look for the older file names.

			if (!(File.Exists(sPath)))
			{
				bool bFileExists = true;

				if (sTableName.ToLower().Equals("moduleindex"))
				{
					sPath = sDirectory + "ExamIndex.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("itemindex"))
				{
					sPath = sDirectory + "TestItemIndex.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("items"))
				{
					sPath = sDirectory + "TestItems.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("modules"))
				{
					sPath = sDirectory + "Exams.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("modulestatus"))
				{
					sPath = sDirectory + "ExamStatus.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("moduleresults"))
				{
					sPath = sDirectory + "ExamResults.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("itemstrings"))
				{
					sPath = sDirectory + "TestItemstrings.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("modulestrings"))
				{
					sPath = sDirectory + "Examstrings.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}
				else if (sTableName.ToLower().Equals("backpackstrings"))
				{
					sPath = sDirectory + "Backpackstrings.bak";
					if (File.Exists(sPath))
						bFileExists = false;
				}

				if (bFileExists)
				{
					// sPath here is the last name that was tried. For a table that has an older
					// name, that is the older file name.
					s = "<p>The backup file named " + sPath + " does not exist, so the contents of the table " + sTableName + " were neither restored nor modified.";
					response.Write(s);
					response.Flush();
					return;
				}
			} // END BACKWARD COMPATIBILITY

			// The drop happens before anything is read from the backup, so a later failure leaves
			// the table empty or only partly filled. Its result is not checked, so a table that
			// did not exist is still recreated.
			string sQuery = "drop table " + sTableName;
			int iRowsAffected = SubmitSQLExecuteNonQuery(sQuery, userHash);

			Tables tables = new Tables();
			// The table is built again from the current definition. Its columns give the type of
			// each value read from the file.
			bool bYes = tables.createTable(sTableName, true, userHash, responseBodyArrayList);

			if (!(bYes))
			{
				s = "<p>Could not recreate the table " + sTableName + " so its contents could not be restored from the file " + sPath + ".";
				response.Write(s);
				response.Flush();

				this.WriteMessageToEventLog("Serf", "Application", s, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
				return;
			}

			// Successful drop and re-create; okay to proceed

			ArrayList intOrStringCoercionsArrayList = new ArrayList(32);

			sQuery = "select * from " + sTableName;
			// This query returns no rows and is used only to read the column count and types of
			// the new table.
			SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sQuery, true, userHash);
			if (sqlDataReader == null)
			{
				s = "<p>Could not restore the table named " + sTableName + "because it returned no column names.";
				response.Write(s);
				response.Flush();

				this.WriteMessageToEventLog("Serf", "Application", s, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
				return;
			}

			int iFieldCountForIterations = sqlDataReader.FieldCount;
			Type dataType;
			int iDataType;
			int iMyLoop;

			sOneHtmlTableRowFromDatabase = ""; // Here we initialize the processed line to an empty string

			for (iMyLoop = 1; iMyLoop <= iFieldCountForIterations; iMyLoop++)
			{
				dataType = sqlDataReader.GetFieldType(iMyLoop - 1);
				// 12 marks a column as text. 16 and 32 mark small and normal integer columns. Any
				// other type, including longer integers, dates and floats, is quoted as text in
				// the insert.
				iDataType = 12;

				if (dataType.ToString().ToLower().Equals("system.int16"))
					iDataType = 16;
				else if (dataType.ToString().ToLower().Equals("system.int32"))
					iDataType = 32;

				intOrStringCoercionsArrayList.Add(iDataType);
			}

			sqlDataReader.Close();

			// Now prepare to read sPath, the input file
			StreamReader reader = null;

			try
			{
				reader = new StreamReader(sPath);
			}
			catch
			{
				s = "<p>The backup file named " + sPath + "could not be opened, so the contents of the table " + sTableName + " were neither restored nor modified.";
				response.Write(s);
				response.Flush();

				this.WriteMessageToEventLog("Serf", "Application", s, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
				return;
			}

			// File opened successfully, so now read it

			string sLineRead = "";
			int iMyOffset = 0;
			int i = 0;
			int iTempChar = 0;
			bool bFoundCount = false;
			int iFieldCount = -1;
			bool bEof = false;
			int j = 0;

			//*
			// The file format is :
			// [number of data elements in row 1]
			// [first data value in row 1]
			// [second data value in row 1]
			// . . .
			// [last data value in row 1]
			// [number of data elements in row 2]
			// [first data value in row 2]
			// [second data value in row 2]
			// . . .
			// [last data value in row 2]
			// . . .
			//*

			ArrayList alOneRow = new ArrayList(32);

			while (!(bEof))
			{
				i++;
				iMyOffset++;

				// The file is read one character at a time, and only LF ends a line. A final line
				// without LF is never processed, so its value is dropped.
				iTempChar = reader.Read();
				if (iTempChar == -1)
					bEof = true;

				// Here we build up a line and output it to the database when we reach the end
				if (!(bEof))
				{
					if	(iTempChar == (int)c.LF) // Here we have reached the end of a line, so now process it into the database
					{
						// Here we put an update progress message because some files are so large they take more than the time out period (2 minutes at last look).
						JavaDate javaDateNow = new JavaDate();
						long lTickDiff = javaDateNow.getTime() - javaDate.getTime();
						// The response is written to every three seconds at most, and only when a
						// line ends. This keeps the request alive during a long restore.
						if (lTickDiff > ((long)3 * (long)c.lMilisecondsPerSecond)) // Three seconds has passed so tell the administrator we're still working
						{
							s = ". "; // So that we do not time out and so that administrators know the restoration is still in progress (they can watch the periods accumulate
							response.Write(s);
							response.Flush();

							// The timer restarts only after a dot is written, so dots appear about
							// three seconds apart and not on every line.
							javaDate = javaDateNow; // Now reset the timer; javaDateNow becomes the new clock "beginning of time value" just for this output
						}

						sOneHtmlTableRowFromDatabase = sLineRead.ToString();
						sOneHtmlTableRowFromDatabase = ReplaceCRLFCodeWithCRLF(sOneHtmlTableRowFromDatabase, userHash, responseBodyArrayList);

						// With CRLF line ends, an empty line reaches here as just "\r". sLineRead
						// is not cleared before continue, so the "\r" stays and is joined to the
						// front of the next line.
						if (sOneHtmlTableRowFromDatabase.CompareTo("\r") == 0) // This is an empty line so ignore it
							continue;
						
						// A row is stored as a count line followed by that many value lines.
						// bFoundCount stays true after the first count line, so later count lines
						// are read as values. Only the first count sets iFieldCount, and every row
						// is assumed to have that many values.
						if (!(bFoundCount)) // Here we have an integer count (of the columns in our database table), so note it, then go on to reading the data itself
						{
							// Looking for a single number by itself in the file
							iMyOffset = sOneHtmlTableRowFromDatabase.IndexOf(":") + 2;
							int iEnderPos2 = sOneHtmlTableRowFromDatabase.Length - 1;
							string sInt = sOneHtmlTableRowFromDatabase.Substring(iMyOffset, iEnderPos2 - iMyOffset);
							iFieldCount = Convert.ToInt32(sInt.ToString());
							bFoundCount = true; // We found the count
							sLineRead = ""; // Now reset the line to accumulate the next row of data out of the input file
						}
						else // Here we setup to read from the lien
						{
							// *** Here sOneHtmlTableRowFromDatabase is one value of the row, led off by a colon
							int iBeginnerPos = sOneHtmlTableRowFromDatabase.IndexOf(":") + 2; // Here we calculate the value at the righteous end of the colon that leads off the row
							if (iBeginnerPos == -1)
							{
								s = "<p>Error iBeginnerPos = -1 so the table " + sTableName + " could not be completely restored.";
								response.Write(s);
								response.Flush();
								reader.Close();

								this.WriteMessageToEventLog("Serf", "Application", s, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
								return;
							}

							// We want to strip off the count of objects in this line, presumably an integer we just read in a few lines back
							int iEnderPos = sOneHtmlTableRowFromDatabase.Length - 1;
							if (iEnderPos < iBeginnerPos)
							{
								// Here we are in trouble
								s = "<p>Error iEnderPos = " + iEnderPos + " and iBeginnerPos = " + iBeginnerPos + " so the table " + sTableName + " could not be completely restored.";
								response.Write(s);
								response.Flush();
								reader.Close();

								this.WriteMessageToEventLog("Serf", "Application", s, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
								return;
							}

							string sValue = sOneHtmlTableRowFromDatabase.Substring(iBeginnerPos, iEnderPos - iBeginnerPos);
							alOneRow.Add(sValue.ToString());

							j++;

							if (j == iFieldCount) // if j equals iFieldCount then we have read the last column of the row
							{
								sQuery = "Insert into " + sTableName + " Values (";
								int iMyLoop2;

								// Now put the values in the database
								int iFieldCountForIterations2 = alOneRow.Count;

								int qq = 0;
								bool bValuesValid = true;
								// qq counts the placeholder values written for columns missing
								// from older backups. iMyLoop2 walks the table's current columns
								// and iMyLoop2 - qq walks the values read from the file. The loop
								// ends once every read value is used. Example: an events row with
								// 9 values reaches column 8, writes three defaults, and qq becomes
								// 3.
								for (iMyLoop2 = 0; (iMyLoop2 - qq) < iFieldCountForIterations2; iMyLoop2++)
								{
									// These are data fixes for when entries did not exist early on
									if ((sTableName.ToLower().CompareTo("events") == 0) && (iMyLoop2 == 8) && (iFieldCountForIterations2 == 9)) // Fix for Event table row
									{
										sQuery += "0, 3, 0, ";
										qq += 3;
										// The three defaults cover columns 8, 9 and 10. iMyLoop2
										// ends at 10 here, and the loop step brings it to 11.
										iMyLoop2 += 2;
										continue;
									}
									if ((sTableName.ToLower().CompareTo("events") == 0) && (iMyLoop2 == 9) && (iFieldCountForIterations2 == 10))
									{
										sQuery += "3, 0, ";
										qq += 2;
										iMyLoop2++;
										continue;
									}
									if ((sTableName.ToLower().CompareTo("events") == 0) && (iMyLoop2 == 10) && (iFieldCountForIterations2 == 11))
									{
										sQuery += "0, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("calendars") == 0) && (iMyLoop2 == 5) && (iFieldCountForIterations2 == 6))
									{
										sQuery += "0, 3, ";
										qq += 2;
										iMyLoop2++;
										continue;
									}
									if ((sTableName.ToLower().CompareTo("calendars") == 0) && (iMyLoop2 == 6) && (iFieldCountForIterations2 == 7))
									{
										sQuery += "3, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("forumcontents") == 0) && (iMyLoop2 == 4) && (iFieldCountForIterations2 == 8))
									{
										sQuery += "3, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("records") == 0) && (iMyLoop2 == 7) && (iFieldCountForIterations2 == 9))
									{
										sQuery += "1, 3, 0, ";
										qq += 3;
										iMyLoop2 += 2;
										continue;
									}
									if ((sTableName.ToLower().CompareTo("records") == 0) && (iMyLoop2 == 9) && (iFieldCountForIterations2 == 11))
									{
										sQuery += "0, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("moduleindex") == 0) && (iMyLoop2 == 2) && (iFieldCountForIterations2 == 4))
									{
										sQuery += "1, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("users") == 0) && (iMyLoop2 == 9) && (iFieldCountForIterations2 == 10))
									{
										sQuery += "0, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("answerstrings") == 0) && (iMyLoop2 == 3) && (iFieldCountForIterations2 == 5))
									{
										sQuery += "1, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("commentstrings") == 0) && (iMyLoop2 == 3) && (iFieldCountForIterations2 == 5))
									{
										sQuery += "1, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("modulestatus") == 0) && (iMyLoop2 == 3) && (iFieldCountForIterations2 == 14))
									{
										sQuery += "-1, -1, ";
										qq += 2;
										iMyLoop2++;
										continue;
									}
									if ((sTableName.ToLower().CompareTo("modulestatus") == 0) && (iMyLoop2 == 4) && (iFieldCountForIterations2 == 15))
									{
										sQuery += "-1, ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("demorequests") == 0) && (iMyLoop2 == 10) && (iFieldCountForIterations2 == 14))
									{
										sQuery += "'-1', ";
										qq++;
										continue;
									}

									if ((sTableName.ToLower().CompareTo("history") == 0) && (iMyLoop2 == 4) && (iFieldCountForIterations2 == 6))
									{
										sQuery += "-1, ";
										qq++;
										continue;
									}

									// The if statements above add new foreign keys and such to the query to make it conform with database revisions

									iDataType = (int)intOrStringCoercionsArrayList[iMyLoop2];

									// A text value is written inside single quotes. Each embedded
									// single quote is doubled so the SQL string literal stays
									// intact.
									if (iDataType == 12)
									{
										sQuery += "'";
										String s2 = (String)alOneRow[iMyLoop2  -qq];

										string sConverted = ConvertCriticalCharsToHtmlHexCodes(s2.ToString()); // Here we convert carets to their ASP compatible equivalents before sending the data to SQL
										if (sConverted != null)
											sConverted = sConverted.Replace("'", "''");
										sQuery += sConverted;

										sQuery += "'";
									}
									else // If it's an integer, then take the default case and just output it into the query as is
									{
										// An empty value in an integer column is inserted as SQL
										// null.
										if (alOneRow[iMyLoop2 - qq].ToString().Length == 0)
										{
											sQuery += "null";
										}
										else
										{
											long lValue;
											if (long.TryParse(alOneRow[iMyLoop2 - qq].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
												sQuery += lValue.ToString(CultureInfo.InvariantCulture);
											else
												bValuesValid = false;
										}
									}

									// The separator comparison uses the value index. A default
									// added after the loop, as in the blocks below, therefore has
									// to bring its own leading comma.
									if (iMyLoop2 - qq < iFieldCountForIterations2 - 1)
									{
										sQuery += ", ";
									}
								} // end for

								// *** BEGIN BACKWARD COMPATIBLITY
								// These entries did not exist in earlier versions
								if ((sTableName.ToLower().CompareTo("users") == 0) && (iMyLoop2 == 11) && (iFieldCountForIterations2 == 11))
									sQuery += ", ''";

								if ((sTableName.ToLower().CompareTo("forgottenpasswords") == 0) && (iMyLoop2 == 4) && (iFieldCountForIterations2 == 4))
									sQuery += ", '', ''";

								if ((sTableName.ToLower().CompareTo("courses") == 0) && (iMyLoop2 == 12) && (iFieldCountForIterations2 == 12))
									sQuery += ", 0";

								if ((sTableName.ToLower().CompareTo("events") == 0) && (iMyLoop2 == 12) && (iFieldCountForIterations2 == 12))
									sQuery += ", 0, '', ''";

								if ((sTableName.ToLower().CompareTo("modulestatus") == 0) && (iMyLoop2 == 16) && (iFieldCountForIterations2 == 16))
									sQuery += ", -1, -1";
								// *** END BACKWARD COMPATIBLITY

								// Here we finish writing out the iFieldCountForIterations; now just insert them all into the database
								sQuery += ") ";
								// A value that does not parse as an integer skips the insert and
								// counts as zero rows affected, so it is reported like a failed
								// insert. The rest of the file is still restored.
								iRowsAffected = bValuesValid ? SubmitSQLExecuteNonQuery(sQuery, userHash) : 0;

								if (iRowsAffected == 0)
								{
									string sUtilityReturnValue;
									sUtilityReturnValue = "Could not properly restore the table named " + sTableName + "; Serf will not operate properly.";
									string sErr1 = "The SQL command that failed was: " + sQuery;

									this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sUtilityReturnValue, true, responseBodyArrayList);
									this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sErr1, true, responseBodyArrayList);
									response.Write("<p>" + sUtilityReturnValue);
									response.Write(sErr1);
									response.Flush();
									this.WriteMessageToEventLog("Serf", "Application", sUtilityReturnValue + " " + sErr1, EventLogEntryType.Error, c.EVENT_LOG_restore_error);
								}

								// *** Here we have already probed the table to get its metadata, including its number of columns

								j = 0;
								alOneRow.Clear();
							}
						}

						sLineRead = "";
					}
					else // Here we have read in a character that is not a LF, so this character is data, so then tack it on to sLineRead, then go back to the top of the loop and get the very next character
					{
						sLineRead = sLineRead.ToString() + (char)iTempChar;
					}

				} // end if (!(bEof))

			} // while (!(bEof)) finished reading the input file

			// This message is written even when some inserts failed or were skipped above.
			string s3;
			s3 = "<br>The " + sTableName + " table restored from " + sPath + ".";
			response.Write(s3);

			this.WriteMessageToEventLog("Serf", "Application", s3, EventLogEntryType.Information, c.EVENT_LOG_restore_success);
			reader.Close();

		} // End function restoreSerfTable

		// *** END Restore *** restoreSerfTable

		// *** BEGIN Rereoute (Convert Text Files to Database Equivalents) *** restoreSerfTextFiles
		public void restoreSerfTextFiles(string sSourceDirectory, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sTempReturn = "";
			string sStrippedFilename = "";
			string sFilename = "";

			try
			{
				string sUtilityReturnValue = "";

				int iCountForAdminMonitor = 0;
				int iNumberOfFilesThatCouldHaveBeenConverted = 0;
				int iReallyConverted = 0;

				// All the directory's files, or path and filenames in an array
				// Read all the directory's filenames in.
				ArrayList FilesList = new ArrayList();

				// A missing directory is reported, but the loop still runs over an empty list and
				// nothing is converted.
				bool bFilesListSuccess = getFilenamesFromDirIntoArrayList(sSourceDirectory, FilesList);
				if (!bFilesListSuccess)
				{
					sUtilityReturnValue = "Reroute file error: " + sSourceDirectory + " is not a directory.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sUtilityReturnValue, true, responseBodyArrayList);
				}

				bool bFirstTime = false;

				// N.B. We are trying to process end of record and end of file
				int iFileCount = FilesList.Count;
				int iMyLoop;
				for (iMyLoop = 0; iMyLoop < iFileCount; iMyLoop++)
				{
					sStrippedFilename = (string)FilesList[iMyLoop];
					sFilename = sSourceDirectory + sStrippedFilename;
					// The return value is added to the totals, so it is taken as the number of
					// files converted, usually 0 or 1.
					iReallyConverted = this.PutTextFileIntoLongStringsTable(sStrippedFilename, sFilename, userHash, responseBodyArrayList);
					iNumberOfFilesThatCouldHaveBeenConverted += iReallyConverted;

					// The wait message is written once, the first time the converted total reaches
					// one.
					if (iNumberOfFilesThatCouldHaveBeenConverted == 1)
					{
						if (!bFirstTime)
						{
							sTempReturn = "Serf is restoring the text files; please wait . . . ";
							this.AppendToSerfMonitorTable(sTempReturn);
							bFirstTime = true;
						}
					}

					iCountForAdminMonitor += iReallyConverted;

					// The count only grows by whole returns, so this equality check fires every
					// 100 converted files.
					if (iCountForAdminMonitor == 100)
					{
						iCountForAdminMonitor = 0;
						sTempReturn = "" + iNumberOfFilesThatCouldHaveBeenConverted + " files rerouted so far, please keep waiting...";
						this.AppendToSerfMonitorTable(sTempReturn);
					}
				}

				if (iNumberOfFilesThatCouldHaveBeenConverted > 0)
				{
					string sT0 = "";

					if (iNumberOfFilesThatCouldHaveBeenConverted == 1)
					{
						sT0 += "One text file was";
					}
					else
					{
						sT0 += "" + iNumberOfFilesThatCouldHaveBeenConverted + " text files were";
					}

					sT0 += " rerouted from the directory " + sSourceDirectory;

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT0, true, responseBodyArrayList);

					string sT1 = "into the LongStrings data tables.";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT1, true, responseBodyArrayList);
					this.AppendToSerfMonitorTable(sT1);

					this.AppendToSerfMonitorTable(sT0);
				}

				FilesList.Clear();

				// iFileCount counts every file in the directory, so this message is written even
				// when none was converted.
				if (iFileCount > 0)
				{
					sTempReturn = "Serf is done restoring the text files.";
					this.AppendToSerfMonitorTable(sTempReturn);
				}
			}
			catch (Exception e)
			{
				string sT0 = "RestoreSerfTextFiles restoration exception :" + e;
				this.AppendToSerfMonitorTable(sT0);
			}
		}

		public bool getFilenamesFromDirIntoArrayList(string sDirectory, ArrayList ArrayList)
		{
			if (!(Directory.Exists(sDirectory)))
			{
				return false;
			}

			// Get the file names from the directory

			string sPath = null;

			// This lists both files and subdirectories. The File.Exists test below keeps only
			// files, and each is added by name without its directory.
			String[] FileEntryArray = Directory.GetFileSystemEntries(sDirectory);

			int iLen = FileEntryArray.Length;
			int i;

			for (i = 0; i < iLen; i++)
			{
				sPath = sDirectory;

				// A forward slash is added only to build the path for the existence check. The
				// caller joins the bare name to its own directory string.
				if	(!(sPath.EndsWith("/")))
				{
					sPath += "/";
				}

				string sName = Path.GetFileName(FileEntryArray[i]);
				sPath += sName;
				if (File.Exists(sPath))
				{
					ArrayList.Add(sName);
				}
			}

			return true;
		}

		public bool getDirectoryNamesFromDirIntoArrayList(string sDirectory, ArrayList ArrayList)
		{
			if (!(Directory.Exists(sDirectory)))
			{
				return false;
			}

			string sPath = null;

			String[] FileEntryArray = Directory.GetFileSystemEntries(sDirectory);

			int iLen = FileEntryArray.Length;
			int i;

			for (i = 0; i < iLen; i++)
			{
				sPath = sDirectory;

				// This does the same for subdirectories, using a backslash for the path check.
				if	(!(sPath.EndsWith("\\")))
				{
					sPath += "\\";
				}

				string sName = Path.GetFileName(FileEntryArray[i]);
				sPath += sName;
				if (Directory.Exists(sPath))
				{
					ArrayList.Add(sName);
				}
			}

			return true;
		}

		// ***
		// END restore Serf text files
		// ***


		// ***
		// BEGIN ADMIN SWITCHBOARD FUNCTIONS
		// ***

		// *** BEGIN shutDownPrelude ***

		//*
		// This function gives an alert to the administrator that they are about to shut down Serf.
		// This serves as a warning as to what to do next to get it started again.
		//*

		public void shutDownPrelude(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Issue the shut down alert
			this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ReallyShutDown", responseBodyArrayList);
			this.AppendHtmlHeading("Shut Down Alert", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			// Continue to display the request form
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Warning: You are about to shut down Serf.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Before you do so, make sure you have a way to get", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf started again; then click the Shut Down button.", true, responseBodyArrayList);

			this.AppendHtmlSubmitButton("Shut Down", false, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			this.ConcludeHtmlForm(true, responseBodyArrayList);

			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		// *** END shutDownPrelude ***


		// *** BEGIN garbageCollect ***
		//*
		// This function takes the orders to collect free memory that is no longer being used.
		//*
		public void garbageCollect(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// This is a full blocking collection run inside the request. The form below then shows
			// the new total.
			GC.Collect();
			this.displayMonitorMemoryForm(userHash, responseBodyArrayList);
		}
		// *** END garbageCollect ***

		// *** BEGIN monitorMemory ***
		//*
		// This function prints out a message with the memory being used by Serf.
		//*
		public void monitorMemory(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			this.displayMonitorMemoryForm(userHash, responseBodyArrayList);
		}
		// *** END monitorMemory ***

		// *** BEGIN displayMonitorMemoryForm ***
		//*
		// This function prints out a form with the memory being used by the Garbage Collector.
		//*
		public void displayMonitorMemoryForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?MonitorMemory", responseBodyArrayList);
			this.AppendHtmlHeading("Memory Monitor", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);

			this.BeginHtmlTableRow(responseBodyArrayList);

			this.BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
				string sT0 = "Memory Allocated:";
				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT0, false, responseBodyArrayList);
			this.ConcludeHtmlTableCell(responseBodyArrayList);

			this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
				// GetTotalMemory(false) does not force a collection first, so the figure can
				// include memory that is no longer used but not yet reclaimed.
				sT0 = " " + GC.GetTotalMemory(false);
				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT0, false, responseBodyArrayList);
			this.ConcludeHtmlTableCell(responseBodyArrayList);

			this.ConcludeHtmlTableRow(responseBodyArrayList);

			// These extra closing calls add to the markup after the row is already closed.
			this.ConcludeHtmlTableCell(responseBodyArrayList);

			this.ConcludeHtmlTableRow(responseBodyArrayList);

			this.ConcludeHtmlTable(responseBodyArrayList, true);

			this.AppendHtmlSubmitButton("Update", false, responseBodyArrayList);

			string sT1 = "You can <a href=\"" + c.sMyIPAddress;
			sT1 += "/Default.aspx?GarbageCollect\">force a garbage collection</a>";
			sT1 += " to release freed memory.";
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT1, true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			this.ConcludeHtmlForm(true, responseBodyArrayList);

			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		// *** END displayMonitorMemoryForm ***

		// *** BEGIN reallyShutDown ***
		//*
		// This function does set a flag that indicates its time to shut down Serf in the proper ServeOnePage context.
		//*
		public void reallyShutDown(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Issue the shut down warning
			this.AppendHtmlHeading("Serf Shut Down", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "As you requested, Serf has shut down.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Actually it still is running, I still need to figure out how to shut it down programatically.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			// This only sets the flag. The page still returns normally, and acting on the flag is
			// left to the code that reads it.
			c.bSystemShutdown = true;
		}
		// *** END reallyShutDown ***

		// ***
		// BEGIN TRACE FUNCTIONS
		// ***

		// *** BEGIN displayGutsOfTraceOptions ***

		// This function gives options to begin and end a trace and to check the results.
		public void displayGutsOfTraceOptions(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sColCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			// A missing or empty padding setting gives zero. A value that is not a number throws
			// from Convert.ToInt32.
			if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
				iColCellPadding = Convert.ToInt32(sColCellPadding);

			string sSmallestTableBackground = (string)userHash["FillColor1"];

			this.AppendHtmlHeading("Serf Trace", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The trace feature makes a record of who's done what in Serf.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The record is kept in a file called trace.txt in the Serf\\debug directory.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of the trace is to help troubleshoot problems.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below are the trace options; click an option to do it.", true, responseBodyArrayList);
			// The link offered is the opposite of the current trace state, so a single link
			// toggles it.
			if (c.bSystemTrace)
			{
				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Right now the trace is on.", true, responseBodyArrayList);
			}
			else
			{
				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Right now the trace is off.", true, responseBodyArrayList);
			}

			// ***
			// Turn Trace On/Off
			// ***

			this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sSmallestTableBackground, "", responseBodyArrayList);

			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				string sT1 = "Turn the trace ";
				if (c.bSystemTrace)
				{
					sT1 += "off.";
				}
				else
				{
					sT1 += "on.";
				}

				string sT2 = "<a href=\"" + c.sMyIPAddress;

				if (c.bSystemTrace)
				{
					sT2 += "/Default.aspx?stopTrace\">";
				}
				else
				{
					sT2 += "/Default.aspx?startTrace\">";
				}

				sT2 += sT1 + "</a>";

				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT2, true, responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);

			this.ConcludeHtmlTable(responseBodyArrayList, true);

			// ***
			// Inspect Trace
			// ***

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can inspect the contents of the trace file at any time.", true, responseBodyArrayList);

			this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sSmallestTableBackground, "", responseBodyArrayList);

			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				sT1 = "Inspect the trace results.";
				sT2 = "<a href=\"" + c.sMyIPAddress;
				sT2 += "/Default.aspx?inspectTrace\">";
				sT2 += sT1 + "</a>";

				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT2, true, responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);

			this.ConcludeHtmlTable(responseBodyArrayList, true);

			// ***
			// Delete Trace
			// ***

			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You should periodically delete the trace file to keep it from",true,responseBodyArrayList);
			this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"growing so large as to degrade system performace.",true,responseBodyArrayList);

			this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sSmallestTableBackground, "", responseBodyArrayList);

			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

				sT1 = "Delete the trace results.";
				sT2 = "<a href=\"" + c.sMyIPAddress;
				sT2 += "/Default.aspx?deleteTrace\">";
				sT2 += sT1 + "</a>";

				this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sT2, true, responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);

			this.ConcludeHtmlTable(responseBodyArrayList, true);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please be advised that when the trace is on, Serf has some", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "extra work to do, and this will take time away from serving users.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Therefore, you should turn the trace off when you're done with it.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		}
		// *** END displayGutsOfTraceOptions ***

		// *** BEGIN startTrace ***

		// This function does set a flag that adjusts the output of server trace messages in the proper ServeOnePage context.
		public void startTrace(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The flag is set before the options are drawn, so the options page already shows the
			// trace as on.
			c.bSystemTrace = true;

			this.AppendHtmlHeading("Begin Trace", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The trace has begun.  Please remember", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to turn it off when you no longer need it.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.displayGutsOfTraceOptions(userHash, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			return;
		}
		// *** END startTrace ***


		// *** BEGIN stopTrace ***

		// This function does set a flag that adjusts the output of server trace messages in the proper ServeOnePage context.
		public void stopTrace(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			c.bSystemTrace = false;

			this.AppendHtmlHeading("Stop Trace", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The trace has stopped.  Please remember", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to delete the trace when you no longer need it.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.displayGutsOfTraceOptions(userHash, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			return;
		}
		// *** END stopTrace ***

		// *** BEGIN inspectTrace ***

		//*
		// This function displays the trace results in a Serf ServeOnePage context.
		//*
		public void inspectTrace(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sTableBackground = (string)userHash["FillColor2"];
			if (sTableBackground == null)
				sTableBackground = "ffeedd";

			this.AppendHtmlHeading("Inspect Trace", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlSizedTable(true, 1, 0, 4, 0, "", sTableBackground, "", responseBodyArrayList);

			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The contents of the trace file appear below.  Please", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "remember to delete the trace when you no longer need it.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<p>", false, responseBodyArrayList);

			string file = c.sSerfDebugDirectory + "trace.txt";

			// First read the file into an array; then display the array one line at a time

			ImportExport importExport = new ImportExport();
			ArrayList alFile = new ArrayList();
			this.GetFileIntoArrayList(file, alFile);

			int i;
			for (i = 0; i < alFile.Count; i++)
			{
				// Each line of the file is added without HTML encoding, so markup in the trace is
				// shown as markup.
				responseBodyArrayList.Add(alFile[i] + "<br>");
			}

			alFile.Clear();

			// This raw markup closes the table and the centering block opened above, because the
			// file lines were added straight to the response body.
			string sEnd = "</td></tr></table></center>";
			responseBodyArrayList.Add(sEnd);

			this.displayGutsOfTraceOptions(userHash, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			return;
		}
		// *** END inspectTrace ***


		// *** BEGIN deleteTrace ***

		//*
		// This function deletes a system trace file.
		//*

		public void deleteTrace(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			this.AppendHtmlHeading("Delete Trace", true, false, 2, userHash, responseBodyArrayList);

			this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			string file = c.sSerfDebugDirectory + "trace.txt";
			// if the file exists then delete it
			if (File.Exists(file))
			{
				File.Delete(file);
			}
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The trace file has been deleted.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will create a new one on the next trace.", true, responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			this.displayGutsOfTraceOptions(userHash, responseBodyArrayList);

			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


			return;
		}
		// *** END deleteTrace ***

		// ***
		// END TRACE FUNCTIONS
		// ***

		// ***
		// END ADMIN SWITCHBOARD FUNCTIONS
		// ***


		// ***
		// BEGIN UTILITIES THAT THE SWITCHBOARD FUNCTIONS USE
		// ***

		// *** BEGIN displayTraceOptions ***

		// This function gives options to begin and end a trace and to check the results.
		public void displayTraceOptions(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			this.displayGutsOfTraceOptions(userHash, responseBodyArrayList);
			this.AppendHtmlBreak(responseBodyArrayList);
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			return;
		}
		// *** END displayTraceOptions ***

		// ***
		// END UTILITIES THAT THE SWITCHBOARD FUNCTIONS USE
		// ***
	}
}
