using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Serf
{
	//<summary>
	//Menus, buttons and fields of the item editor and of items on screen; the customized page parts that an item
	//replaces; backpack values.
	//</summary>
	public partial class Item : Utility
	{
		//the colors offered for backgrounds and text: name, then hex value as the styles keep them
		private static readonly string[,] sItemColors = {
			{ "Black", "000000" }, { "White", "ffffff" }, { "Gray", "808080" }, { "Silver", "c0c0c0" },
			{ "Red", "ff0000" }, { "Maroon", "800000" }, { "Yellow", "ffff00" }, { "Olive", "808000" },
			{ "Lime", "00ff00" }, { "Green", "008000" }, { "Aqua", "00ffff" }, { "Teal", "008080" },
			{ "Blue", "0000ff" }, { "Navy", "000080" }, { "Fuchsia", "ff00ff" }, { "Purple", "800080" } };

		//<summary>a dropdown of colors; the first choice (empty) keeps the default named by sDefaultLabel</summary>
		public void AppendHtmlDropDownColorChoiceMenu(string sName, string sDefaultLabel, string sCurrent, ArrayList responseBodyArrayList)
		{
			string sNow = (sCurrent == null ? "" : sCurrent.Trim().TrimStart('#').ToLower());
			BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("", sDefaultLabel, sNow.Length == 0, responseBodyArrayList);
			for (int i = 0; i < sItemColors.GetLength(0); i++)
				AppendHtmlDropdownMenu(sItemColors[i, 1], sItemColors[i, 0], sNow.Equals(sItemColors[i, 1]), responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		//<summary>name of a color value; the value itself when it has no name, "Default" when it is empty</summary>
		public string GetColorName(string sColor)
		{
			string sNow = (sColor == null ? "" : sColor.Trim().TrimStart('#').ToLower());
			if (sNow.Length == 0) return "Default";
			for (int i = 0; i < sItemColors.GetLength(0); i++)
				if (sNow.Equals(sItemColors[i, 1])) return sItemColors[i, 0];
			return sColor;
		}

		//<summary>a dropdown of the events of the current syllabus; each value is the command that shows the event</summary>
		public void AppendHtmlDropDownSerfEventLinkMenu(string sName, string sFirstLabel, string sCurrent, string sEventID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSyllabusID = (int)userHash["Syllabus"];
			BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("-1", sFirstLabel, sCurrent == null || sCurrent.Length == 0 || sCurrent.Equals("-1"), responseBodyArrayList);
			SqlDataReader dr = SubmitSqlExecuteReader("select Position, Heading from Events where SyllabusID = @p0 order by Position", true, userHash, iSyllabusID);
			while (dr != null && dr.Read())
			{
				int iPosition = (int)dr["Position"];
				string sValue = "Event" + (iPosition - 1);
				string sHeading = ConvertHtmlHexCodesToChars(StripHtml(dr["Heading"].ToString().Trim()), false);
				if (sHeading.Length > 50) sHeading = sHeading.Substring(0, 50) + "...";
				AppendHtmlDropdownMenu(sValue, iPosition + ": " + sHeading, sValue.Equals(sCurrent), responseBodyArrayList);
			}
			if (dr != null) dr.Close();
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		//<summary>whether the command now shown is the one a link of an item brings up</summary>
		public bool DoesCommandBringUpObject(string sCurrentCommand, string sLinkCommand, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sCurrentCommand == null || sLinkCommand == null || sLinkCommand.Length == 0 || sLinkCommand.Equals("-1")) return false;
			return sCurrentCommand.Split('#')[0].Equals(sLinkCommand.Split('#')[0], StringComparison.OrdinalIgnoreCase);
		}

		//<summary>a dropdown of the answer elements of an item (choices, answers, notches, image map areas); each value is the element's position</summary>
		public void AppendHtmlDropDownAnswerElementMenuForItem(string sName, string sItemID, string sCurrent, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList parameters = new ArrayList();
			ArrayList texts = new ArrayList();
			ArrayList positions = new ArrayList();
			ArrayList shuffles = new ArrayList();
			ArrayList feedbacks = new ArrayList();
			collectItemEntriesIntoArrayLists(sItemID, parameters, texts, positions, shuffles, feedbacks, new ArrayList(), userHash, responseBodyArrayList);
			int[] answerElements = { 8, 9, 12, 13, 14, 18, 19, 20, 21, 23, 31, 32 };
			BeginHtmlDropdownMenu(sName, 1, responseBodyArrayList);
			for (int i = 0; i < parameters.Count; i++)
			{
				int iParameter = (int)parameters[i];
				if (Array.IndexOf(answerElements, iParameter) == -1) continue;
				string sValue = "" + (int)positions[i];
				string sText = sValue + ": " + getNameOfTestItemParameter(iParameter, userHash, responseBodyArrayList)
					+ getStubOfTestItemParameter(iParameter, (string)texts[i], (int)shuffles[i], (string)feedbacks[i], userHash, responseBodyArrayList);
				AppendHtmlDropdownMenu(sValue, sText, sValue.Equals(sCurrent), responseBodyArrayList);
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		//<summary>a button with a name, so the form tells which button was pressed</summary>
		public void AppendHtmlNamedButton(string sType, string sName, string sLabel, bool bDisabled, ArrayList responseBodyArrayList)
		{
			responseBodyArrayList.Add("<input type=\"" + sType + "\" name=\"" + (sName == null ? "" : sName.Replace("\"", "&quot;")) + "\" value=\""
				+ (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\"" + (bDisabled ? " disabled" : "") + ">\r");
		}

		//<summary>opens a multiple-choice dropdown list of iSize rows</summary>
		public void BeginHtmlMultipleDropdownMenu(string sName, int iSize, ArrayList responseBodyArrayList)
		{
			BeginHtmlDropdownMenu(sName, iSize, responseBodyArrayList, true);
		}

		//<summary>opens a form that sends by sMethod to sAction in a new window; bCenter centres it</summary>
		public void BeginHtmlFormNewWindow(string sMethod, bool bCenter, string sAction, ArrayList responseBodyArrayList)
		{
			responseBodyArrayList.Add((bCenter ? "<center>" : "") + "<form method=\"" + sMethod + "\" action=\"" + sAction + "\" target=\"_blank\">\r");
		}

		//<summary>an empty space of the given width and height (pixels)</summary>
		public void AppendHtmlTransparentSpacerWidthHeight(string sWidth, string sHeight, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			responseBodyArrayList.Add("<div style=\"display: inline-block; width: " + sWidth + "px; height: " + sHeight + "px\"></div>\r");
		}

		//<summary>the last line written without its line end, so what follows goes on the same line</summary>
		public ArrayList RemoveLastCharFromLastStringInArray(ArrayList responseBodyArrayList)
		{
			if (responseBodyArrayList.Count == 0) return responseBodyArrayList;
			string s = (string)responseBodyArrayList[responseBodyArrayList.Count - 1];
			if (s.Length > 0)
				responseBodyArrayList[responseBodyArrayList.Count - 1] = s.Substring(0, s.Length - 1);
			return responseBodyArrayList;
		}

		//<summary>month, date and year menus (sName + "Month", "Date", "Year") set to a date (m/d/y); -1 leaves one blank</summary>
		public void DisplayMonthDateYearFormControlForSmallDateTime(string sDate, string sName, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			DateTime dt = DateTime.MinValue;
			bool bHaveDate = sDate != null && DateTime.TryParse(sDate, System.Globalization.CultureInfo.GetCultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out dt);
			AppendHtmlField(null, 3, sName, sDate == null ? "" : sDate, 0, 0, false, responseBodyArrayList);
			BeginHtmlDropdownMenu(sName + "Month", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("-1", " ", !bHaveDate, responseBodyArrayList);
			for (int m = 1; m <= 12; m++)
				AppendHtmlDropdownMenu("" + m, System.Globalization.CultureInfo.GetCultureInfo("en-US").DateTimeFormat.GetMonthName(m), bHaveDate && dt.Month == m, responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			BeginHtmlDropdownMenu(sName + "Date", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("-1", " ", !bHaveDate, responseBodyArrayList);
			for (int d = 1; d <= 31; d++)
				AppendHtmlDropdownMenu("" + d, "" + d, bHaveDate && dt.Day == d, responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
			int iThisYear = DateTime.Now.Year;
			BeginHtmlDropdownMenu(sName + "Year", 1, responseBodyArrayList);
			AppendHtmlDropdownMenu("-1", " ", !bHaveDate, responseBodyArrayList);
			int iFirst = Math.Min(iThisYear - 10, bHaveDate ? dt.Year : iThisYear);
			int iLast = Math.Max(iThisYear + 10, bHaveDate ? dt.Year : iThisYear);
			for (int y = iFirst; y <= iLast; y++)
				AppendHtmlDropdownMenu("" + y, "" + y, bHaveDate && dt.Year == y, responseBodyArrayList);
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}

		//<summary>the button's name with the branch variables it sends along (name~~|~~value, joined by ~~|~~): a
		//this.Table.Field takes the field of the record shown; others get their value when the form is sent ("null" until then)</summary>
		public string AppendBranchVariables(string sVarName, string sBranchList, int iWhichRecord, DataSet ds, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string[] names = sBranchList.Split(new char[] { '\r', '\n', ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < names.Length; i++)
			{
				string sName = names[i].Trim();
				string sValue = "null";
				string[] parts = sName.Split('.');
				if (parts.Length == 3 && parts[0].Equals("this") && ds != null && ds.Tables.Contains(parts[1]))
				{
					DataTable dt = ds.Tables[parts[1]];
					if (iWhichRecord >= 0 && iWhichRecord < dt.Rows.Count && dt.Columns.Contains(parts[2]))
						sValue = ConvertCriticalCharsToHtmlHexCodes(dt.Rows[iWhichRecord][parts[2]].ToString().TrimEnd());
				}
				sVarName = sVarName + "~~|~~" + sName + "~~|~~" + sValue;
			}
			return sVarName;
		}

		//<summary>the user's value of a backpack variable, "" when there is none</summary>
		public string GetValueFromBackpack(int iUserID, string sVarName, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sVarName == null) return "";
			return GetItemsSqlString("select Content from Backpacks where UserID = @p0 and VarName = @p1", iUserID, ConvertCriticalCharsToHtmlHexCodes(sVarName.Trim()));
		}

		//<summary>writes the user's value of a backpack variable (of the dataset, when one is given)</summary>
		public void PutValueIntoBackpackVariable(string sVarName, string sValue, int iUserID, string sDatasetID,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sVarName == null) return;
			string sHtmlName = ConvertCriticalCharsToHtmlHexCodes(sVarName.Trim());
			int iDatasetID;
			object oVar, oDataset;
			if (sDatasetID != null && int.TryParse(sDatasetID.Trim(), out iDatasetID))
			{
				oVar = SubmitSqlExecuteScalarWithParameters("select VarID from Variables where VarName = @p0 and DatasetID = @p1", sHtmlName, iDatasetID);
				oDataset = iDatasetID;
			}
			else
			{
				oVar = SubmitSqlExecuteScalarWithParameters("select VarID from Variables where VarName = @p0", sHtmlName);
				oDataset = SubmitSqlExecuteScalarWithParameters("select DatasetID from Variables where VarName = @p0", sHtmlName);
			}
			if (oVar == null || oDataset == null)
			{
				AppendHtmlAuthorAdvisory("The backpack variable " + sVarName + " does not exist.", userHash, responseBodyArrayList);
				return;
			}
			string sNow = new JavaDate().getTime().ToString();
			string sContent = ConvertCriticalCharsToHtmlHexCodes(sValue == null ? "" : sValue);
			int iRows = SubmitSQLExecuteNonQuery("update Backpacks set Content = @p0, DateTimeUpdated = @p1 where UserID = @p2 and VarID = @p3",
				userHash, sContent, sNow, iUserID, (int)oVar);
			if (iRows == 0)
				SubmitSQLExecuteNonQuery("insert into Backpacks values (@p0, @p1, @p2, @p3, @p4, @p5, @p5)",
					userHash, iUserID, (int)oVar, Convert.ToInt32(oDataset), sHtmlName, sContent, sNow);
		}

		//<summary>no customized control panels any more</summary>
		public void RemoveAllPanelsFromControlPanelArrayList(Hashtable userHash) { RemoveAllOfPart("ControlPanel", userHash); }
		//<summary>no customized menu bars any more</summary>
		public void RemoveAllMenuBarsFromMenuBarArrayList(Hashtable userHash) { RemoveAllOfPart("MenuBar", userHash); }
		//<summary>no customized banners any more</summary>
		public void RemoveAllBannersFromBannerArrayList(Hashtable userHash) { RemoveAllOfPart("Banner", userHash); }
		//<summary>no customized trailers any more</summary>
		public void RemoveAllTrailersFromTrailerArrayList(Hashtable userHash) { RemoveAllOfPart("Trailer", userHash); }
		//<summary>no customized left sidebars any more</summary>
		public void RemoveAllLeftSidebarsFromLeftSidebarArrayList(Hashtable userHash) { RemoveAllOfPart("LeftSidebar", userHash); }
		//<summary>no customized right sidebars any more</summary>
		public void RemoveAllRightSidebarsFromRightSidebarArrayList(Hashtable userHash) { RemoveAllOfPart("RightSidebar", userHash); }

		//empties the customized ones of a part of the page (Utility.Layout keeps them in userHash[part + "ArrayList"])
		private void RemoveAllOfPart(string sPart, Hashtable userHash)
		{
			ArrayList al = userHash[sPart + "ArrayList"] as ArrayList;
			if (al != null) al.Clear();
		}
	}
}
