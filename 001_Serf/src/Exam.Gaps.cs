using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	//<summary>
	//What an exam needs to know while it runs: settings for this event, the questions asked so far, skipped
	//questions, comments, and the review of a module taken.
	//</summary>
	public partial class Exam : Utility
	{
		//<summary>the questions asked in this try of a section, in the order asked: item, pool, response, round,
		//comment box setting, pool position and the time it was asked</summary>
		public void collectAskedQuestionInfoIntoArrayLists(int iUserID, int iModuleID, int iSection, int iTry, int iRound,
			int iSyllabusID, int iCourseID, int iEventID,
			ArrayList alItemIDs, ArrayList alPools, ArrayList alResponses, ArrayList alRounds, ArrayList alCommentBox,
			ArrayList alPositions, ArrayList alPresentTimes, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			String sSql = "select ItemID, ParameterID, PoolID, Position, Round, Response, DateTime from ItemResults where UserID = @p0 and ModuleID = @p1 and Section = @p2 and Retry = @p3 and Round <= @p4 and SyllabusID = @p5 and CourseID = @p6 and EventID = @p7 order by DateTime";
			ArrayList keys = new ArrayList();
			SqlDataReader dr = SubmitSqlExecuteReader(sSql, true, userHash, iUserID, iModuleID, iSection, iTry, iRound, iSyllabusID, iCourseID, iEventID);
			while (dr != null && dr.Read())
			{
				int iPool = (int)dr["PoolID"];
				int iPosition = (int)dr["Position"];
				int iRowRound = (int)dr["Round"];
				String sResponse = dr["Response"].ToString().Trim();
				String sKey = iPool + "." + iPosition + "." + iRowRound;
				int k = keys.IndexOf(sKey);
				if (k == -1)
				{
					keys.Add(sKey);
					alItemIDs.Add((int)dr["ItemID"]);
					alPools.Add(iPool);
					alResponses.Add(sResponse);
					alRounds.Add(iRowRound);
					alCommentBox.Add(0);
					alPositions.Add(iPosition);
					alPresentTimes.Add(dr["DateTime"].ToString().Trim());
				}
				// The row of the answer (not the row of the question being asked, 26) holds the response.
				else if ((int)dr["ParameterID"] != 26)
					alResponses[k] = sResponse;
			}
			if (dr != null) dr.Close();
			for (int i = 0; i < alPools.Count; i++)
				alCommentBox[i] = getCommentBoxSettingForItemInPool((int)alPools[i], (int)alPositions[i], userHash, responseBodyArrayList);
		}

		//<summary>whether the question at this pool position was already asked in this try and round of the section</summary>
		public bool hasQuestionBeenAsked(int iPosition, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object o = SubmitSqlExecuteScalarWithParameters("select count(*) from ItemResults where UserID = @p0 and ModuleID = @p1 and Section = @p2 and PoolID = @p3 and Position = @p4 and Retry = @p5 and Round = @p6 and CourseID = @p7 and SyllabusID = @p8 and EventID = @p9",
				(int)userHash["ID"], (int)userHash["ModuleID"], (int)userHash["ModuleSection"], (int)userHash["SectionPoolID"],
				iPosition, (int)userHash["ModuleTry"], (int)userHash["ModuleRound"], (int)userHash["Course"], (int)userHash["Syllabus"], (int)userHash["ModuleEventID"]);
			return o != null && Convert.ToInt32(o) > 0;
		}

		//<summary>the skipped questions of the section not yet asked again (pool positions) and their skip settings; false when they cannot be read</summary>
		public bool collectSkippingInformationIntoArrayLists(ArrayList alSkippedPositions, ArrayList alSkipSettings, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Hashtable skipHash = (Hashtable)userHash["ModuleSkipSettings"];
			if (skipHash == null) return true;
			ArrayList positions = new ArrayList(skipHash.Keys);
			positions.Sort();
			foreach (int iPosition in positions)
			{
				if ((int)skipHash[iPosition] == 1)
				{
					alSkippedPositions.Add(iPosition);
					alSkipSettings.Add(1);
				}
			}
			return true;
		}

		//<summary>sets how a question of the section counts for skipping (1 skipped, 2 the last skipped one asked again, 3 the last regular one)</summary>
		public void modifySkipSetting(int iPosition, int iSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Hashtable skipHash = (Hashtable)userHash["ModuleSkipSettings"];
			if (skipHash == null)
			{
				skipHash = new Hashtable();
				userHash["ModuleSkipSettings"] = skipHash;
			}
			skipHash[iPosition] = iSetting;
		}

		//<summary>the skip setting of the question being asked now, 0 when it has none</summary>
		public int getCurrentItemSkipSetting(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Hashtable skipHash = (Hashtable)userHash["ModuleSkipSettings"];
			if (skipHash == null || userHash["ModuleItem"] == null) return 0;
			object o = skipHash[(int)userHash["ModuleItem"]];
			if (o == null) return 0;
			return (int)o;
		}

		//<summary>the comment the user left on a question of an exam</summary>
		public String getCommentForTestItem(int iUserID, String sItemID, int iModuleID, int iSection, int iPoolID, int iPosition,
			int iTry, int iRound, int iCourseID, int iSyllabusID, int iEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iItemID;
			if (!int.TryParse(sItemID, out iItemID)) return "";
			object o = SubmitSqlExecuteScalarWithParameters("select UserComment from ItemResults where UserID = @p0 and ItemID = @p1 and ModuleID = @p2 and Section = @p3 and PoolID = @p4 and Position = @p5 and Retry = @p6 and Round = @p7 and CourseID = @p8 and SyllabusID = @p9 and EventID = @p10 and UserComment <> ''",
				iUserID, iItemID, iModuleID, iSection, iPoolID, iPosition, iTry, iRound, iCourseID, iSyllabusID, iEventID);
			if (o == null) return "";
			return o.ToString().Trim();
		}

		//<summary>text in a font of the given size and color</summary>
		public void AppendHtmlSizedColoredText(int iSize, String sColor, Hashtable userHash, String sText, bool bBreak, ArrayList responseBodyArrayList)
		{
			responseBodyArrayList.Add("<font size=\"" + iSize + "\" color=\"" + sColor + "\">" + sText + "</font>" + (bBreak ? "<br>" : ""));
		}

		//<summary>shows a module that the user took, section by section with the answers given in the latest try.
		//The command ends in moduleID.eventID.syllabusID (reviewExam0.12.40.3).</summary>
		public void reviewModule(int iModuleType, int iPrintOption, String sCommand, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iUserID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];
			int iModuleID = -1, iEventID = -1, iSyllabusID = (int)userHash["Syllabus"];
			String[] parts = (sCommand == null ? "" : sCommand).Split('.');
			if (parts.Length >= 4)
			{
				int.TryParse(parts[parts.Length - 3], out iModuleID);
				int.TryParse(parts[parts.Length - 2], out iEventID);
				int.TryParse(parts[parts.Length - 1], out iSyllabusID);
			}
			else
			{
				if (userHash["ModuleID"] != null) iModuleID = (int)userHash["ModuleID"];
				if (userHash["ModuleEventID"] != null) iEventID = (int)userHash["ModuleEventID"];
			}
			if (iModuleID <= 0 || !fillHashWithModuleParameters(iModuleID, userHash))
			{
				AppendHtmlTotalFeedbackMessage("Module Not Found", "The module to review was not found.", "", "", "", userHash, responseBodyArrayList);
				return;
			}
			fillHashWithModuleStatusValues(userHash);
			int iTry = GetItemsSqlInt("select max(Retry) from ItemResults where UserID = @p0 and ModuleID = @p1 and CourseID = @p2 and SyllabusID = @p3 and EventID = @p4",
				0, iUserID, iModuleID, iCourseID, iSyllabusID, iEventID);
			int iRound = GetItemsSqlInt("select max(Round) from ItemResults where UserID = @p0 and ModuleID = @p1 and CourseID = @p2 and SyllabusID = @p3 and EventID = @p4 and Retry = @p5",
				0, iUserID, iModuleID, iCourseID, iSyllabusID, iEventID, iTry);
			String sTitle = StripHtml(GetModuleTitle(iModuleID.ToString(), userHash, responseBodyArrayList));
			AppendHtmlHeading(ConvertHtmlHexCodesToChars(sTitle, false), true, false, 2, userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			int iSections = (int)userHash["ModuleNumberOfSections"];
			for (int i = 0; i < iSections; i++)
			{
				displaySectionItems(iUserID, iModuleID, iModuleType, i + 1, iTry, iRound, iSyllabusID, iCourseID, iEventID,
					iPrintOption, 0, true, userHash, responseBodyArrayList);
			}
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
	}
}
