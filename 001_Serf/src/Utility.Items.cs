using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Serf
{
	//<summary>
	//Look-ups of items, modules and data sources that all classes use.
	//</summary>
	public partial class Utility
	{
		//the text of a column of the first row, trimmed, or "" when there is none
		protected String GetItemsSqlString(String sSql, params object[] values)
		{
			object o = SubmitSqlExecuteScalarWithParameters(sSql, values);
			if (o == null) return "";
			return o.ToString().Trim();
		}

		//an int column of the first row, or iDefault when there is none
		protected int GetItemsSqlInt(String sSql, int iDefault, params object[] values)
		{
			object o = SubmitSqlExecuteScalarWithParameters(sSql, values);
			if (o == null) return iDefault;
			return Convert.ToInt32(o);
		}

		//the number (1, 2, ...) of the element at a position among the elements of an item with the given parameters; 0 when it is none of them
		protected int GetNumberAmongElementsOfItem(String sItemID, String sPosition, int[] parameters)
		{
			int iItemID, iPosition;
			if (!int.TryParse(sItemID, out iItemID) || !int.TryParse(sPosition, out iPosition)) return 0;
			String sIn = "";
			for (int i = 0; i < parameters.Length; i++) sIn += (i > 0 ? ", " : "") + parameters[i];
			object o = SubmitSqlExecuteScalarWithParameters("select count(*) from Items where ItemID = @p0 and Parameter in (" + sIn + ") and Position <= @p1", iItemID, iPosition);
			object oThis = SubmitSqlExecuteScalarWithParameters("select count(*) from Items where ItemID = @p0 and Parameter in (" + sIn + ") and Position = @p1", iItemID, iPosition);
			if (o == null || oThis == null || Convert.ToInt32(oThis) == 0) return 0;
			return Convert.ToInt32(o);
		}

		//<summary>title of an item (ItemIndex); a text that is no item ID is returned as it is</summary>
		public String GetItemTitle(String sItemID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iItemID;
			if (sItemID == null) return "";
			if (!int.TryParse(sItemID.Trim(), out iItemID)) return sItemID;
			return GetItemsSqlString("select Title from ItemIndex where ItemID = @p0", iItemID);
		}

		//<summary>category (kind) of an item, -1 when there is no such item</summary>
		public int GetItemCategory(String sItemID, Hashtable userHash)
		{
			int iItemID;
			if (sItemID == null || !int.TryParse(sItemID.Trim(), out iItemID)) return -1;
			return GetItemsSqlInt("select Category from ItemIndex where ItemID = @p0", -1, iItemID);
		}

		//<summary>title of a module (ModuleIndex); a text that is no module ID is returned as it is</summary>
		public String GetModuleTitle(String sModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iModuleID;
			if (sModuleID == null) return "";
			if (!int.TryParse(sModuleID.Trim(), out iModuleID)) return sModuleID;
			return GetItemsSqlString("select Title from ModuleIndex where ModuleID = @p0", iModuleID);
		}

		//<summary>type of a module (c.MODULE_TYPE_...), -1 when there is no such module: Exam's GetModuleType, for the other classes</summary>
		public int GetModuleType(String sModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return new Exam().GetModuleType(sModuleID, userHash);
		}

		//<summary>mode of a module, from its module-wide settings (section 1)</summary>
		public int GetModeOfModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Mode from Modules where ModuleID = @p0 and Section = 1", 0, iModuleID);
		}

		//<summary>title of a section of a module, counted from 1 as the exam shows them (Modules row 1 holds the module-wide settings, so section 1 is row 2)</summary>
		public String GetModuleSectionTitle(String sModuleID, int iSection, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iModuleID;
			if (sModuleID == null || !int.TryParse(sModuleID.Trim(), out iModuleID)) return "";
			return GetItemsSqlString("select Title from Modules where ModuleID = @p0 and Section = @p1", iModuleID, iSection + 1);
		}

		//<summary>how many times the user has taken this module at this event (highest retry recorded)</summary>
		public int GetTimesThisModuleTaken(int iModuleID, int iCourseID, int iSyllabusID, int iEventID, int iUserID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select max(Retry) from ModuleResults where UserID = @p0 and ModuleID = @p1 and CourseID = @p2 and SyllabusID = @p3 and EventID = @p4",
				0, iUserID, iModuleID, iCourseID, iSyllabusID, iEventID);
		}

		//<summary>daily start time of a module in seconds after midnight (kept in Foreward of section 1), -1 when none</summary>
		public int GetStartTimeOfModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSeconds;
			String s = GetItemsSqlString("select Foreward from Modules where ModuleID = @p0 and Section = 1", iModuleID);
			if (!int.TryParse(s, out iSeconds)) return -1;
			return iSeconds;
		}

		//<summary>daily stop time of a module in seconds after midnight (kept in Afterward of section 1), -1 when none</summary>
		public int GetStopTimeOfModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSeconds;
			String s = GetItemsSqlString("select Afterward from Modules where ModuleID = @p0 and Section = 1", iModuleID);
			if (!int.TryParse(s, out iSeconds)) return -1;
			return iSeconds;
		}

		//<summary>a module's time of day (seconds after midnight) shown in the user's time zone, as the module editor shows it</summary>
		public long ShiftModuleTimeByTimeZoneIfAny(Hashtable userHash, long lSecondsAfterMidnight)
		{
			if (userHash["TimeZone"] == null) return lSecondsAfterMidnight;
			int iTimeZone = (int)userHash["TimeZone"];
			if (iTimeZone == 0) return lSecondsAfterMidnight;
			TimeZone tz = new TimeZone(iTimeZone);
			return lSecondsAfterMidnight + tz.getHourValueShifter() * 3600 + tz.getMinuteValueShifter() * 60;
		}

		//<summary>days after the scheduled date that the module stays open (section 1)</summary>
		public int GetDelayDaysOfModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select DelayDays from Modules where ModuleID = @p0 and Section = 1", 0, iModuleID);
		}

		//<summary>days before the scheduled date that the module opens (section 1)</summary>
		public int GetAheadDaysOfModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select AheadDays from Modules where ModuleID = @p0 and Section = 1", 0, iModuleID);
		}

		//Setting1 and Setting2 of a module property of an event: the user's own row first, else the row for all
		protected String[] GetModulePropertySettings(int iPropertyCode, int iEventID, int iUserID, int iCourseID, int iSyllabusID)
		{
			String[] settings = null;
			int iPass;
			for (iPass = 0; iPass < 2 && settings == null; iPass++)
			{
				String sSql = "select Setting1, Setting2 from ModuleProperties where PropertyCode = @p0 and CourseID = @p1 and SyllabusID = @p2 and EventID = @p3";
				if (iPass == 0) sSql += " and UserID = @p4";
				SqlDataReader dr = SubmitSqlExecuteReader(sSql, true, null, iPropertyCode, iCourseID, iSyllabusID, iEventID, iUserID);
				if (dr == null) continue;
				if (dr.Read())
					settings = new String[] { dr["Setting1"].ToString().Trim(), dr["Setting2"].ToString().Trim() };
				dr.Close();
			}
			return settings;
		}

		//<summary>the window (open and close times in ms, -1 when unset) that the instructor scheduled for answering this event</summary>
		public ArrayList getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(int iEventID, int iUserID, int iCourseID, int iSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			long lStart = -1;
			long lStop = -1;
			String[] settings = GetModulePropertySettings(c.MODULE_PROPERTY_SCHEDULE_FOR_ONE_STUDENT, iEventID, iUserID, iCourseID, iSyllabusID);
			if (settings == null)
				settings = GetModulePropertySettings(c.MODULE_PROPERTY_SCHEDULE_FOR_ALL_STUDENTS, iEventID, iUserID, iCourseID, iSyllabusID);
			if (settings != null)
			{
				if (!long.TryParse(settings[0], out lStart) || lStart == 0) lStart = -1;
				if (!long.TryParse(settings[1], out lStop) || lStop == 0) lStop = -1;
			}
			ArrayList al = new ArrayList();
			al.Add(lStart);
			al.Add(lStop);
			return al;
		}

		//<summary>whether the scheduled window lets the user answer this event now, before (future) or after (past) it; null when none is set</summary>
		public int ModulePropertiesPermitAnsweringThisEventWhen(int iEventID, int iUserID, int iCourseID, int iSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList al = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(iEventID, iUserID, iCourseID, iSyllabusID, userHash, responseBodyArrayList);
			long lStart = (long)al[0];
			long lStop = (long)al[1];
			if (lStart == -1 && lStop == -1) return c.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NULL;
			long lNow = new JavaDate().getTime();
			if (lStart != -1 && lNow < lStart)
			{
				userHash["ModuleAheadDateFromModuleProperties"] = lStart;
				return c.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_FUTURE;
			}
			if (lStop != -1 && lNow > lStop) return c.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_PAST;
			return c.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NOW;
		}

		//Setting1 of a module property of an event as a number, -1 when none is set
		long GetModulePropertySetting1(int iPropertyCode, int iEventID, int iUserID, int iCourseID, int iSyllabusID)
		{
			long lSetting;
			String[] settings = GetModulePropertySettings(iPropertyCode, iEventID, iUserID, iCourseID, iSyllabusID);
			if (settings == null || !long.TryParse(settings[0], out lSetting)) return -1;
			return lSetting;
		}

		//<summary>feedback mode set for answering this event, -1 when none overrides the module's</summary>
		public int getFeedbackSettingBasedOnModulePropertiesForAnsweringThisEvent(int iEventID, int iUserID, int iCourseID, int iSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return (int)GetModulePropertySetting1(c.MODULE_PROPERTY_FEEDBACK, iEventID, iUserID, iCourseID, iSyllabusID);
		}

		//<summary>time limit (seconds) set for answering this event, -1 when none overrides the module's</summary>
		public long getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(int iEventID, int iUserID, int iCourseID, int iSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetModulePropertySetting1(c.MODULE_PROPERTY_TIME_LIMIT, iEventID, iUserID, iCourseID, iSyllabusID);
		}

		//<summary>skipping (1 allowed, 0 not) set for answering this event, -1 when none overrides the section's</summary>
		public int getSkippingSettingBasedOnModulePropertiesForAnsweringThisEvent(int iEventID, int iUserID, int iCourseID, int iSyllabusID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return (int)GetModulePropertySetting1(c.MODULE_PROPERTY_SKIPPING, iEventID, iUserID, iCourseID, iSyllabusID);
		}

		//<summary>a test item's parameters: "Type" (its category), for a true/false item "CorrectAnswer" (its answer prompt, element 5),
		//"TrueFeedback" and "FalseFeedback" (elements 6 and 7), and for each element code (Parameter) the text of its first element</summary>
		public void getTestItemParametersIntoHash(String sItemID, Hashtable hashTestItemParameters, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iItemID;
			if (sItemID == null || !int.TryParse(sItemID.Trim(), out iItemID)) return;
			hashTestItemParameters["Type"] = GetItemCategory(sItemID, userHash);
			SqlDataReader dr = SubmitSqlExecuteReader("select Parameter, Text from Items where ItemID = @p0 order by Position", true, userHash, iItemID);
			if (dr == null) return;
			while (dr.Read())
			{
				int iParameter = (int)dr["Parameter"];
				String sText = dr["Text"].ToString().Trim();
				if (!hashTestItemParameters.ContainsKey(iParameter))
					hashTestItemParameters[iParameter] = sText;
				if (iParameter == 5) hashTestItemParameters["CorrectAnswer"] = sText;
				else if (iParameter == 6) hashTestItemParameters["TrueFeedback"] = sText;
				else if (iParameter == 7) hashTestItemParameters["FalseFeedback"] = sText;
			}
			dr.Close();
		}

		//<summary>name of a backpack variable (Variables) from its ID; a text that is no ID is returned as it is</summary>
		public String GetVarNameFromVariables(String sVarID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iVarID;
			if (sVarID == null) return "";
			if (!int.TryParse(sVarID.Trim(), out iVarID)) return sVarID;
			return GetItemsSqlString("select VarName from Variables where VarID = @p0", iVarID);
		}

		//<summary>replaces ~table.column~ by the column of the current record (iWhichRecord) of that table of the data set,
		//and ~this.column~ by the column of row iThisRow of table sThisTable</summary>
		public String replaceVariablesBeginningWithTildeOrTildeThis(int iPurpose, String sText, DataSet ds, int iWhichRecord,
			String sThisTable, int iThisRow, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sText == null || ds == null) return sText;
			int iFrom = 0;
			while (iFrom < sText.Length)
			{
				int iOpen = sText.IndexOf('~', iFrom);
				if (iOpen == -1) break;
				int iClose = sText.IndexOf('~', iOpen + 1);
				if (iClose == -1) break;
				String sName = sText.Substring(iOpen + 1, iClose - iOpen - 1);
				String sValue = null;
				int iDot = sName.IndexOf('.');
				if (iDot > 0)
				{
					String sTable = sName.Substring(0, iDot);
					String sColumn = sName.Substring(iDot + 1);
					int iRow = iWhichRecord;
					if (sTable.Equals("this"))
					{
						sTable = sThisTable;
						iRow = iThisRow;
					}
					if (sTable != null && iRow >= 0 && ds.Tables.Contains(sTable))
					{
						DataTable dt = ds.Tables[sTable];
						if (iRow < dt.Rows.Count && dt.Columns.Contains(sColumn))
							sValue = dt.Rows[iRow][sColumn].ToString().TrimEnd();
					}
				}
				if (sValue != null)
				{
					sText = sText.Substring(0, iOpen) + sValue + sText.Substring(iClose + 1);
					iFrom = iOpen + sValue.Length;
				}
				else
					iFrom = iClose;
			}
			return sText;
		}

		//<summary>connection string of a data source; 0 is the default Serf database</summary>
		public String GetDataSourceConnectionString(int iDataSourceID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (iDataSourceID == 0) return c.sSqlConnectionString;
			String s = GetItemsSqlString("select DataSource from DataSources where DataSourceID = @p0", iDataSourceID);
			if (s.Length == 0) return c.sSqlConnectionString;
			return ConvertHtmlHexCodesToChars(s, false);
		}

		//<summary>runs an SQL command on a data source; returns the rows it changed</summary>
		public int SubmitSQLExecuteNonQuerySpecifyDatasource(String sSqlCommand, int iDataSourceID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			try
			{
				using (SqlConnection conn = new SqlConnection(GetDataSourceConnectionString(iDataSourceID, userHash, responseBodyArrayList)))
				{
					conn.Open();
					return new SqlCommand(sSqlCommand, conn).ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				AppendToSerfMonitorTable("SQL failed: " + sSqlCommand + ": " + ex.Message);
				return 0;
			}
		}

		//<summary>saves the user's copy-and-paste buffer (the copy settings in userHash) in CopyPaste</summary>
		public void RecordCopyAndPasteSettingsFromUserHash(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iUserID = (int)userHash["ID"];
			String[] keys = { "EventCopySyllabusID", "EventCopyStartPosition", "EventCopyStopPosition", "ItemCopyItemID", "ItemCopyStartPosition", "ItemCopyStopPosition" };
			object[] values = new object[keys.Length + 1];
			values[0] = iUserID;
			for (int i = 0; i < keys.Length; i++)
				values[i + 1] = (userHash[keys[i]] == null) ? 0 : (int)userHash[keys[i]];
			SubmitSQLExecuteNonQuery("delete from CopyPaste where UserID = @p0", userHash, iUserID);
			SubmitSQLExecuteNonQuery("insert into CopyPaste values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", userHash, values);
		}
	}
}
