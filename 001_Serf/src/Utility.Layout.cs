using System;
using System.Collections;
using System.IO;

namespace Serf
{
	public partial class Utility
	{
		//<summary>
		//The parts of a page that modules and styles may customize; for each one userHash holds "<Part>ArrayList" (the
		//item ids shown in it) and "PositionDefault<Part>" ("Above" or "Below": where the default part goes among them).
		//</summary>
		private static string[] sCustomizedParts = { "ControlPanel", "MenuBar", "Banner", "Trailer", "LeftSidebar", "RightSidebar" };

		//<summary>
		//True when the style lays pages out with its style sheets (divs) instead of tables.
		//</summary>
		public bool setLayoutViaStyleSheet(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sLayoutViaStyleSheet = userHash["LayoutViaStyleSheet"] as string;
			return sLayoutViaStyleSheet != null && sLayoutViaStyleSheet.Trim().ToLower() == "yes";
		}

		//<summary>
		//Starts the page with no customized control panels, menu bars, banners, trailers or sidebars, and the defaults shown.
		//</summary>
		public void InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(Hashtable userHash)
		{
			for (int i = 0; i < sCustomizedParts.Length; i++)
			{
				userHash[sCustomizedParts[i] + "ArrayList"] = new ArrayList();
				userHash.Remove("PositionDefault" + sCustomizedParts[i]);
				userHash.Remove("SuppressDefault" + sCustomizedParts[i]);
			}
		}

		//<summary>
		//Puts the custom parts that the style names (CustomMenuBar, CustomControlPanel, CustomBanner, CustomTrailer,
		//CustomLeftSidebar, CustomRightSidebar; instructors and assistants their own menu bar and panel) in place of the defaults, then the menu bars and panels given to the user.
		//</summary>
		public void LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer(Hashtable userHash)
		{
			int iLevel = 5;
			if (userHash.ContainsKey("Level"))
				iLevel = (int)userHash["Level"];
			for (int i = 0; i < sCustomizedParts.Length; i++)
			{
				string sCustom = userHash["Custom" + sCustomizedParts[i]] as string;
				string sCustomForLevel = null;
				if (iLevel == 3)
					sCustomForLevel = userHash["CustomInstructor" + sCustomizedParts[i]] as string;
				else if (iLevel == 4)
					sCustomForLevel = userHash["CustomAssistant" + sCustomizedParts[i]] as string;
				if (sCustomForLevel != null && sCustomForLevel.Trim().Length > 0)
					sCustom = sCustomForLevel;
				if (!IsStyleValueSet(sCustom) || sCustom.Trim() == "0")
					continue;
				userHash["SuppressDefault" + sCustomizedParts[i]] = true;
				AddItemToPartArrayList(sCustomizedParts[i], sCustom.Trim(), userHash);
			}
			// the menu bars (InstructAdminMenuBars) that administrators and instructors, and the panels (AdministratorsPanels) that
			// administrators are given
			if (!(userHash["ID"] is int))
				return;
			SystemRequest systemRequest = new SystemRequest();
			int iID = (int)userHash["ID"];
			PutGivenPartsInPlace("MenuBar", systemRequest.GetMenuBarSetting(iID, 1, userHash), systemRequest.GetMenuBarSetting(iID, 2, userHash), userHash);
			PutGivenPartsInPlace("ControlPanel", systemRequest.GetAdministratorPanelSetting(iID, 1, userHash), systemRequest.GetAdministratorPanelSetting(iID, 2, userHash), userHash);
		}

		//<summary> the items given in a part's first and second place (0 the default part, -1 none) in place of the style's; none named, nothing changes
		private void PutGivenPartsInPlace(string sPart, int iFirst, int iSecond, Hashtable userHash)
		{
			if (iFirst <= 0 && iSecond <= 0)
				return;
			userHash[sPart + "ArrayList"] = new ArrayList();
			userHash.Remove("SuppressDefault" + sPart);
			if (iFirst != 0 && iSecond != 0)
				userHash["SuppressDefault" + sPart] = true;
			PositionDefaultPart(sPart, (iFirst == 0) ? "Above" : "Below", userHash);
			if (iFirst > 0)
				AddItemToPartArrayList(sPart, "" + iFirst, userHash);
			if (iSecond > 0)
				AddItemToPartArrayList(sPart, "" + iSecond, userHash);
		}

		//<summary> the default part goes after (Below) or before (Above) the customized ones
		private void PositionDefaultPart(string sPart, string sPosition, Hashtable userHash)
		{
			userHash["PositionDefault" + sPart] = sPosition;
		}

		//<summary> adds the item sItemID to the customized ones of a part
		private void AddItemToPartArrayList(string sPart, string sItemID, Hashtable userHash)
		{
			if (!userHash.ContainsKey(sPart + "ArrayList"))
				userHash[sPart + "ArrayList"] = new ArrayList();
			((ArrayList)userHash[sPart + "ArrayList"]).Add(sItemID);
		}

		public void PositionDefaultControlPanelBelow(Hashtable userHash) { PositionDefaultPart("ControlPanel", "Below", userHash); }
		public void PositionDefaultControlPanelAbove(Hashtable userHash) { PositionDefaultPart("ControlPanel", "Above", userHash); }
		public void AddPanelToControlPanelArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("ControlPanel", sItemID, userHash); }
		public void PositionDefaultMenuBarBelow(Hashtable userHash) { PositionDefaultPart("MenuBar", "Below", userHash); }
		public void PositionDefaultMenuBarAbove(Hashtable userHash) { PositionDefaultPart("MenuBar", "Above", userHash); }
		public void AddMenuBarToMenuBarArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("MenuBar", sItemID, userHash); }
		public void PositionDefaultBannerBelow(Hashtable userHash) { PositionDefaultPart("Banner", "Below", userHash); }
		public void PositionDefaultBannerAbove(Hashtable userHash) { PositionDefaultPart("Banner", "Above", userHash); }
		public void AddBannerToBannerArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("Banner", sItemID, userHash); }
		public void PositionDefaultTrailerBelow(Hashtable userHash) { PositionDefaultPart("Trailer", "Below", userHash); }
		public void PositionDefaultTrailerAbove(Hashtable userHash) { PositionDefaultPart("Trailer", "Above", userHash); }
		public void AddTrailerToTrailerArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("Trailer", sItemID, userHash); }
		public void PositionDefaultLeftSidebarBelow(Hashtable userHash) { PositionDefaultPart("LeftSidebar", "Below", userHash); }
		public void PositionDefaultLeftSidebarAbove(Hashtable userHash) { PositionDefaultPart("LeftSidebar", "Above", userHash); }
		public void AddLeftSidebarToLeftSidebarArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("LeftSidebar", sItemID, userHash); }
		public void PositionDefaultRightSidebarBelow(Hashtable userHash) { PositionDefaultPart("RightSidebar", "Below", userHash); }
		public void PositionDefaultRightSidebarAbove(Hashtable userHash) { PositionDefaultPart("RightSidebar", "Above", userHash); }
		public void AddRightSidebarToRightSidebarArrayList(string sItemID, Hashtable userHash) { AddItemToPartArrayList("RightSidebar", sItemID, userHash); }

		//<summary>
		//Shows the style's broadcast message (BroadcastTitle, BroadcastMessage) at the top of a course's pages.
		//</summary>
		public void DisplayCourseBroadcastMessage(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sMessage = userHash["BroadcastMessage"] as string;
			if (!IsStyleValueSet(sMessage))
				return;
			ArrayList messages = new ArrayList();
			if (sMessage.StartsWith("~~file~~"))
				sMessage = GetSegmentsFromLongStringIntoString(sMessage.Substring(8), false, userHash, messages);
			sMessage = ConvertHtmlHexCodesToChars(sMessage, false);
			string msg = VerifyHtmlInString(sMessage, userHash, messages);
			if (msg != null)
				sMessage = "Please tell your instructor about this html error in the broadcast message: " + msg;
			sMessage = ReplaceSerfSpecialCodesInText(sMessage, userHash, messages);

			string sTitle = userHash["BroadcastTitle"] as string;
			if (IsStyleValueSet(sTitle))
				AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		}

		//<summary>
		//Shows the broadcast message on the logon page: that of the style in force there (the Serf default style).
		//</summary>
		public void DisplayLogonBroadcastMessage(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			DisplayCourseBroadcastMessage(userHash, responseBodyArrayList);
		}

		//<summary>
		//Appends the contents of an include file (a name under the Serf web directory, or a full path), with the
		//assignment strings embedded in it filled in for the user, course, syllabus and event given.
		//</summary>
		public void OutputIncludeFile(string sIncludeFile, int iUserID, int iUserLevel, int iCourseID, int iSyllabusID, int iEventID,
			int iID, int iType, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sIncludeFile == null || sIncludeFile.Trim().Length == 0)
				return;
			string sPath = sIncludeFile.Trim();
			if (!Path.IsPathRooted(sPath))
				sPath = Path.Combine(c.sSerfWebDirectory, sPath);
			if (!File.Exists(sPath))
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The include file " + sIncludeFile + " could not be found.", true, responseBodyArrayList);
				return;
			}
			ArrayList messages = new ArrayList();
			Roster roster = new Roster();
			string sText = File.ReadAllText(sPath);
			sText = ReplaceSerfSpecialCodesInText(sText, userHash, messages);
			sText = ReplaceEmbeddedAssignmentStringsInString(sText,
				iUserID.ToString(),
				iUserLevel.ToString(),
				iCourseID.ToString(),
				iSyllabusID.ToString(),
				roster.getRosterIDforCourse(iCourseID, userHash, messages),
				iEventID.ToString(),
				GetInstructorIDofCourse(iCourseID, userHash, messages),
				iID,
				iType,
				userHash,
				messages);
			responseBodyArrayList.Add(sText + "\r");
		}
	}
}
