using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Serf
{
	/// <summary>
	/// The affinity members that the other Affinity files call: the user's current affinity,
	/// forum, library and ezine (AffinityStatus rows), titles and index values, the property
	/// tables, roles and memberships, and the discussion table of contents.
	/// </summary>
	public partial class Affinity : Utility
	{
		//<summary> Loads c's privilege lists, which the role privilege forms (Affinity.Roles.cs) list, from c's PRIVILEGE_ codes: "PRIVILEGE_CREATE_LIBRARY_IN_AFFINITY" is shown as "Create library in affinity".
		static Affinity()
		{
			if (c.bPrivilegesTypeCodesAndNamesArraysLoaded || c.bAlreadyLoadingPrivilegesTypeCodesArrayList)
				return;
			c.bAlreadyLoadingPrivilegesTypeCodesArrayList = true;
			SortedList privileges = new SortedList();
			foreach (System.Reflection.FieldInfo field in typeof(Serf.c).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				if (field.Name.StartsWith("PRIVILEGE_") && field.FieldType == typeof(int))
				{
					string sName = field.Name.Substring(10).Replace('_', ' ').ToLower();
					privileges[(int)field.GetValue(null)] = sName.Substring(0, 1).ToUpper() + sName.Substring(1);
				}
			}
			foreach (DictionaryEntry entry in privileges)
			{
				c.privilegesTypeCodesArrayList.Add(entry.Key);
				c.privilegesNamesArrayList.Add(entry.Value);
			}
			c.bPrivilegesTypeCodesAndNamesArraysLoaded = true;
			c.bAlreadyLoadingPrivilegesTypeCodesArrayList = false;
		}

		//<summary> Relative icon paths get the web directory prefixed (see DisplayCurrentAffinityGenericWhatToDoMenu).
		public string sBellafenWebDirectoryURL { get { return c.sSerfWebDirectoryURL; } }

		//----------------------------------------------------------------------------------------------
		// SQL with its values as parameters (@p0, @p1, ...)
		//----------------------------------------------------------------------------------------------

		//<summary> Returns the columns of the first row that the query finds, or null when none.
		private object[] GetFirstRowOfAffinityQuery(string sSql, params object[] values)
		{
			SqlDataReader reader = SubmitSqlExecuteReader(sSql, true, null, values);
			if (reader == null)
				return null;
			object[] row = reader.Read() ? new object[reader.FieldCount] : null;
			if (row != null)
				reader.GetValues(row);
			reader.Close();
			return row;
		}

		//<summary> The next free ID of a table's key column; asked twice, as the callers do, when the first answer is 0.
		private int GetNextAffinityIdentity(string sTable, string sColumn, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iID = GetIdentityForColumnInTable(sTable, sColumn, userHash, responseBodyArrayList);
			if (iID == 0)
				iID = GetIdentityForColumnInTable(sTable, sColumn, userHash, responseBodyArrayList);
			return iID;
		}

		//<summary> An ID given as text, or -1 when it is not a number.
		private static int ParseAffinityID(string sID)
		{
			int iID;
			if (sID == null || !int.TryParse(sID.Trim(), out iID))
				return -1;
			return iID;
		}

		//<summary> The text of a column that a query finds, or "" when no row is found.
		private string GetTextOfAffinityQuery(string sSql, params object[] values)
		{
			object o = SubmitSqlExecuteScalarWithParameters(sSql, values);
			return (o == null) ? "" : o.ToString();
		}

		//----------------------------------------------------------------------------------------------
		// where the user is now: AffinityStatus holds one row per user and status code
		//----------------------------------------------------------------------------------------------

		//<summary> Records the affinity, forum, library, ezine or community that the user is now in.
		public void RegisterAffinityStatus(int iStatusCode, int iUserID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			SubmitSQLExecuteNonQuery("delete from AffinityStatus where UserID = @p0 and StatusCode = @p1", userHash, iUserID, iStatusCode);
			int iID = GetNextAffinityIdentity("AffinityStatus", "AffinityStatusID", userHash, responseBodyArrayList);
			SubmitSQLExecuteNonQuery("insert into AffinityStatus values (@p0, @p1, @p2, @p3)", userHash, iID, iUserID, iStatusCode, (sSetting == null) ? "" : sSetting);
		}

		//<summary> The setting that RegisterAffinityStatus recorded for this user, or -1 when there is none.
		private int GetAffinityStatusOfCurrentUser(int iStatusCode, Hashtable userHash)
		{
			int iUserID = (int)userHash["ID"];
			return ParseAffinityID(GetTextOfAffinityQuery("select Setting from AffinityStatus where UserID = @p0 and StatusCode = @p1", iUserID, iStatusCode));
		}

		//<summary> The affinity (group) the user is in, or -1.
		public int GetIDofCurrentAffinity(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetAffinityStatusOfCurrentUser(c.AFFINITY_STATUS_CURRENT_AFFINITY_USER_IS_IN, userHash);
		}

		//<summary> The discussion forum the user is in, or -1.
		public int GetIDofCurrentThreadedForum(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetAffinityStatusOfCurrentUser(c.AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN, userHash);
		}

		//<summary> The library the user is in, or -1.
		public int GetIDofCurrentLibrary(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetAffinityStatusOfCurrentUser(c.AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN, userHash);
		}

		//<summary> The ezine the user is in, or -1.
		public int GetIDofCurrentEzine(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetAffinityStatusOfCurrentUser(c.AFFINITY_STATUS_CURRENT_EZINE_USER_IS_IN, userHash);
		}

		//<summary> The affinity cluster that the style names (style value AffinityCluster); -1 when none is set ("", "0").
		public int GetIDofCurrentAffinityCluster(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iClusterID = ParseAffinityID((string)userHash["AffinityCluster"]);
			return (iClusterID <= 0) ? -1 : iClusterID;
		}

		//----------------------------------------------------------------------------------------------
		// titles
		//----------------------------------------------------------------------------------------------

		//<summary> Title of an affinity (group), "" when there is none.
		public string GetAffinityTitle(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from AffinityIndex where AffinityID = @p0", ParseAffinityID(sAffinityID));
		}

		//<summary> Title of an affinity cluster.
		public string GetAffinityClusterTitle(string sAffinityClusterID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from AffinityClusterIndex where AffinityClusterID = @p0", ParseAffinityID(sAffinityClusterID));
		}

		//<summary> Title of a community.
		public string GetCommunityTitle(string sCommunityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from CommunityIndex where CommunityID = @p0", ParseAffinityID(sCommunityID));
		}

		//<summary> Title of a discussion forum.
		public string GetThreadedDiscussionTitle(string sThreadedForumID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from ThreadedForumIndex where ThreadedForumID = @p0", ParseAffinityID(sThreadedForumID));
		}

		//<summary> Title of a library.
		public string GetLibraryTitle(string sLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from LibraryIndex where LibraryID = @p0", ParseAffinityID(sLibraryID));
		}

		//<summary> Title of an ezine.
		public string GetEzineTitle(string sEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from EzineIndex where EzineID = @p0", ParseAffinityID(sEzineID));
		}

		//<summary> Title of an ezine issue.
		public string GetEzineIssueTitle(string sIssueID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetTextOfAffinityQuery("select Title from EzineIssues where IssueID = @p0", ParseAffinityID(sIssueID));
		}

		//----------------------------------------------------------------------------------------------
		// index values: parent code, parent ID and title, in that order
		//----------------------------------------------------------------------------------------------

		//<summary> TypeOfParentID, ParentID and Title of an index row; -1, -1 and "" when the row is missing.
		private ArrayList getIndexValues(string sTable, string sKeyColumn, string sID)
		{
			ArrayList values = new ArrayList();
			object[] row = GetFirstRowOfAffinityQuery("select TypeOfParentID, ParentID, Title from " + sTable + " where " + sKeyColumn + " = @p0", ParseAffinityID(sID));
			values.Add(row == null ? -1 : (int)row[0]);
			values.Add(row == null ? -1 : (int)row[1]);
			values.Add(row == null ? "" : (string)row[2]);
			return values;
		}

		//<summary> Parent code, parent ID and title of a library.
		public ArrayList getLibraryIndexValues(string sLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return getIndexValues("LibraryIndex", "LibraryID", sLibraryID);
		}

		//<summary> Parent code, parent ID and title of an ezine.
		public ArrayList getEzineIndexValues(string sEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return getIndexValues("EzineIndex", "EzineID", sEzineID);
		}

		//<summary> Parent code, parent ID and title of a discussion forum.
		public ArrayList getThreadedForumIndexValues(string sThreadedForumID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return getIndexValues("ThreadedForumIndex", "ThreadedForumID", sThreadedForumID);
		}

		//<summary> The affinity that holds a library, or -1.
		public int GetIDofAffinityThisLibraryIsIn(int iLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ParseAffinityID(GetTextOfAffinityQuery("select ParentID from LibraryIndex where LibraryID = @p0 and TypeOfParentID = @p1", iLibraryID, c.LIBRARYINDEX_PARENT_CODE_AFFINITYID));
		}

		//<summary> The affinity that holds an ezine, or -1.
		public int GetIDofAffinityThisEzineIsIn(int iEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ParseAffinityID(GetTextOfAffinityQuery("select ParentID from EzineIndex where EzineID = @p0 and TypeOfParentID = @p1", iEzineID, c.EZINEINDEX_PARENT_CODE_AFFINITYID));
		}

		//<summary> The library that holds a posting, or -1.
		public int GetIDofLibraryThisDocumentIsIn(string sPostID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ParseAffinityID(GetTextOfAffinityQuery("select LibraryID from LibraryPostings where PostID = @p0", ParseAffinityID(sPostID)));
		}

		//<summary> The ezine that holds an issue, or -1.
		public int GetIDofEzineThisIssueIsIn(string sIssueID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ParseAffinityID(GetTextOfAffinityQuery("select EzineID from EzineIssues where IssueID = @p0", ParseAffinityID(sIssueID)));
		}

		//----------------------------------------------------------------------------------------------
		// property tables: <X>Properties (<X>PropertyID, <X>ID, PropertyID, Setting); "-1" when unset
		//----------------------------------------------------------------------------------------------

		//<summary> The setting of one property of an affinity, cluster, community or forum; "-1" when unset.
		private string GetValueOfIndexedProperty(string sOwner, int iPropertyID, string sOwnerID)
		{
			object o = SubmitSqlExecuteScalarWithParameters("select Setting from " + sOwner + "Properties where " + sOwner + "ID = @p0 and PropertyID = @p1", ParseAffinityID(sOwnerID), iPropertyID);
			return (o == null) ? "-1" : o.ToString();
		}

		//<summary> Stores one property: updates its row, or inserts one when there is none.
		private void SetValueOfIndexedProperty(string sOwner, int iPropertyID, string sOwnerID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iOwnerID = ParseAffinityID(sOwnerID);
			if (iOwnerID == -1)
				return;
			if (sSetting == null)
				sSetting = "";
			object oRowID = SubmitSqlExecuteScalarWithParameters("select " + sOwner + "PropertyID from " + sOwner + "Properties where " + sOwner + "ID = @p0 and PropertyID = @p1", iOwnerID, iPropertyID);
			if (oRowID != null)
			{
				SubmitSQLExecuteNonQuery("update " + sOwner + "Properties set Setting = @p0 where " + sOwner + "PropertyID = @p1", userHash, sSetting, (int)oRowID);
			}
			else
			{
				int iID = GetNextAffinityIdentity(sOwner + "Properties", sOwner + "PropertyID", userHash, responseBodyArrayList);
				SubmitSQLExecuteNonQuery("insert into " + sOwner + "Properties values (@p0, @p1, @p2, @p3)", userHash, iID, iOwnerID, iPropertyID, sSetting);
			}
		}

		public string GetValueOfAffinityProperty(int iPropertyID, string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetValueOfIndexedProperty("Affinity", iPropertyID, sAffinityID);
		}

		public void SetValueOfAffinityProperty(int iPropertyID, string sAffinityID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			SetValueOfIndexedProperty("Affinity", iPropertyID, sAffinityID, sSetting, userHash, responseBodyArrayList);
		}

		public string GetValueOfAffinityClusterProperty(int iPropertyID, string sAffinityClusterID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetValueOfIndexedProperty("AffinityCluster", iPropertyID, sAffinityClusterID);
		}

		public void SetValueOfAffinityClusterProperty(int iPropertyID, string sAffinityClusterID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			SetValueOfIndexedProperty("AffinityCluster", iPropertyID, sAffinityClusterID, sSetting, userHash, responseBodyArrayList);
		}

		public string GetValueOfCommunityProperty(int iPropertyID, string sCommunityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetValueOfIndexedProperty("Community", iPropertyID, sCommunityID);
		}

		public void SetValueOfCommunityProperty(int iPropertyID, string sCommunityID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			SetValueOfIndexedProperty("Community", iPropertyID, sCommunityID, sSetting, userHash, responseBodyArrayList);
		}

		public string GetValueOfThreadedForumProperty(int iPropertyID, string sThreadedForumID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetValueOfIndexedProperty("ThreadedForum", iPropertyID, sThreadedForumID);
		}

		public void SetValueOfThreadedForumProperty(int iPropertyID, string sThreadedForumID, string sSetting, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			SetValueOfIndexedProperty("ThreadedForum", iPropertyID, sThreadedForumID, sSetting, userHash, responseBodyArrayList);
		}

		//<summary> Records where the user last was (LatestHits: one row per user and property).
		public void SetValueOfLatestHit(int iUserID, int iPropertyID, int iSetting1, int iSetting2, int iSetting3, int iSetting4, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sNow = new JavaDate().getTime().ToString();
			object oRowID = SubmitSqlExecuteScalarWithParameters("select LatestHitID from LatestHits where UserID = @p0 and PropertyID = @p1", iUserID, iPropertyID);
			if (oRowID != null)
			{
				SubmitSQLExecuteNonQuery("update LatestHits set Setting1 = @p0, Setting2 = @p1, Setting3 = @p2, Setting4 = @p3, TimeHit = @p4 where LatestHitID = @p5", userHash,
					iSetting1, iSetting2, iSetting3, iSetting4, sNow, (int)oRowID);
			}
			else
			{
				int iID = GetNextAffinityIdentity("LatestHits", "LatestHitID", userHash, responseBodyArrayList);
				SubmitSQLExecuteNonQuery("insert into LatestHits values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", userHash,
					iID, iUserID, iPropertyID, iSetting1, iSetting2, iSetting3, iSetting4, sNow);
			}
		}

		//----------------------------------------------------------------------------------------------
		// the user's e-mail preferences (UserProperties, written by AffinityEmailSettings.cs)
		//----------------------------------------------------------------------------------------------

		//<summary> A user's stored preference, or the given default when none is stored.
		private int GetUserPropertyForAffinities(int iUserID, int iPropertyID, int iDefault)
		{
			int iSetting = ParseAffinityID(GetTextOfAffinityQuery("select Setting from UserProperties where UserID = @p0 and PropertyID = @p1", iUserID, iPropertyID));
			return (iSetting == -1) ? iDefault : iSetting;
		}

		//<summary> Ezine format the user prefers; HTML, the first choice of the form, until one is chosen.
		public int GetPreferredEzineFormat(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetUserPropertyForAffinities(iUserID, c.USERPROPERTY_PreferredEzineFormat, c.PREFERRED_EZINE_FORMAT_HTML);
		}

		//<summary> Ezine format preferred by the user with this e-mail address.
		public int GetPreferredEzineFormat(string sEmail, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iUserID = ParseAffinityID(GetTextOfAffinityQuery("select UserID from Users where Email = @p0", (sEmail == null) ? "" : sEmail));
			return GetPreferredEzineFormat(iUserID, userHash, responseBodyArrayList);
		}

		//<summary> Whether the user hides from the affinity e-mail grids; visible until chosen, as the grids' queries assume.
		public int GetHideFromEmailSettingInAllAffinities(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetUserPropertyForAffinities(iUserID, c.USERPROPERTY_ShowOrHideFromEmailInAllAffinities, c.PREFER_TO_BE_VISIBLE_TO_AFFINITY_EMAIL);
		}

		//<summary> Whether the user takes part in discussions by e-mail; not until chosen.
		public int GetDiscussionViaEmailSettingInAllAffinities(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetUserPropertyForAffinities(iUserID, c.USERPROPERTY_DiscussViaEmailInAllAffinities, c.PREFER_TO_NOT_RECEIVE_DISCUSSION_EMAILS);
		}

		//----------------------------------------------------------------------------------------------
		// roles and membership
		//----------------------------------------------------------------------------------------------

		//<summary> True when the user holds the role in the affinity (AffinityMembers).
		public bool UserHasRoleInAffinity(int iUserID, int iRoleID, int iAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return SubmitSqlExecuteScalarWithParameters("select AffinityMemberID from AffinityMembers where UserID = @p0 and AffinityRoleID = @p1 and AffinityID = @p2", iUserID, iRoleID, iAffinityID) != null;
		}

		//<summary> True when the affinity gives the role to everyone on the roster (set in ReconfigureAffinity).
		public bool AffinityPropertyGivesRoleToEveryUserOnRoster(int iRoleID, int iAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return SubmitSqlExecuteScalarWithParameters("select AffinityPropertyID from AffinityProperties where AffinityID = @p0 and PropertyID = @p1 and Setting = @p2",
				iAffinityID, c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE, iRoleID.ToString()) != null;
		}

		//<summary> True when the user is owner, author (type below 4) or holds a role with the privilege in the current affinity, directly or through the roster.
		public bool UserHasAffinityPrivilege(int iPrivilegeCode, int iUserType, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Levels below 4 may do everything in their groups, as they may enter every group
			// (getAllowableAffinityIDsAndTitlesIntoArrayLists).
			if (iUserType < 4)
				return true;
			int iUserID = (int)userHash["ID"];
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			int iClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
			if (getOwnerIDofAffinityCluster(iClusterID, userHash, responseBodyArrayList) == iUserID)
				return true;
			if (iAffinityID == -1)
				return false;
			if (SubmitSqlExecuteScalarWithParameters("select AffinityID from AffinityIndex where AffinityID = @p0 and OwnerID = @p1", iAffinityID, iUserID) != null)
				return true;
			if (SubmitSqlExecuteScalarWithParameters("select m.AffinityMemberID from AffinityMembers as m inner join AffinityPrivileges as p on m.AffinityRoleID = p.AffinityRoleID"
				+ " where m.AffinityID = @p0 and m.UserID = @p1 and p.PrivilegeCode = @p2", iAffinityID, iUserID, iPrivilegeCode) != null)
				return true;
			return SubmitSqlExecuteScalarWithParameters("select a.AffinityPropertyID from AffinityProperties as a inner join AffinityPrivileges as p on a.Setting = cast(p.AffinityRoleID as varchar(12))"
				+ " where a.AffinityID = @p0 and a.PropertyID = @p1 and p.PrivilegeCode = @p2", iAffinityID, c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE, iPrivilegeCode) != null;
		}

		//<summary> True (refused) when the affinity is not among the groups of the current cluster that the user may enter (getAllowableAffinityIDsAndTitlesIntoArrayLists).
		public bool RefuseAccessBasedOnMembershipInAffinity(string sAffinityID, int iUserType, bool bIssueFeedbackMessage, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList allowedIDs = new ArrayList();
			getAllowableAffinityIDsAndTitlesIntoArrayLists((int)userHash["Course"], (int)userHash["ID"], iUserType, new ArrayList(), new ArrayList(), allowedIDs, new ArrayList(), userHash, responseBodyArrayList);
			bool bRefuse = !allowedIDs.Contains(ParseAffinityID(sAffinityID));
			if (bRefuse && bIssueFeedbackMessage)
				AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You are not a member of this group.", "If you think you should be, consult with your", "instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return bRefuse;
		}

		//----------------------------------------------------------------------------------------------
		// icons of the discussion pages: the group's own (ReconfigureAffinity) or the style's
		//----------------------------------------------------------------------------------------------

		//<summary> An image tag for the icon that the affinity property names, or else the style value of the same name.
		private string GetIconImageTagForAffinityGroup(int iPropertyID, string sStyleName, string sAffinityID, Hashtable userHash)
		{
			string sIcon = GetValueOfIndexedProperty("Affinity", iPropertyID, sAffinityID);
			if (sIcon.Equals("-1") || sIcon.Trim().Length == 0)
				sIcon = (string)userHash[sStyleName];
			if (sIcon == null || sIcon.Trim().Length == 0)
				return "";
			sIcon = ConvertHtmlHexCodesToChars(sIcon.Trim(), false);
			string sHtml = "<img src=\"";
			if (!sIcon.StartsWith("http"))
				sHtml += c.sSerfWebDirectoryURL;
			sHtml += sIcon + "\" border=0";
			string sWidth = (string)userHash[sStyleName + "Width"];
			string sHeight = (string)userHash[sStyleName + "Height"];
			if (sWidth != null && sWidth.Length > 0)
				sHtml += " width=" + sWidth;
			if (sHeight != null && sHeight.Length > 0)
				sHtml += " height=" + sHeight;
			sHtml = AppendAltTextTag(sHtml, sStyleName + "AltText", userHash);
			return sHtml + ">";
		}

		public string GetTopicIconImageTagForAffinityGroup(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetIconImageTagForAffinityGroup(c.AFFINITY_PROPERTY_TopicIcon, "TopicIcon", sAffinityID, userHash);
		}

		public string GetSubtopicIconImageTagForAffinityGroup(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetIconImageTagForAffinityGroup(c.AFFINITY_PROPERTY_SubtopicIcon, "SubtopicIcon", sAffinityID, userHash);
		}

		public string GetReplyIconImageTagForAffinityGroup(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetIconImageTagForAffinityGroup(c.AFFINITY_PROPERTY_ReplyIcon, "ReplyIcon", sAffinityID, userHash);
		}

		public string GetDiscussionGroupIconImageTagForAffinityGroup(string sAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetIconImageTagForAffinityGroup(c.AFFINITY_PROPERTY_DiscussionGroupIcon, "DiscussionGroupIcon", sAffinityID, userHash);
		}

		//----------------------------------------------------------------------------------------------
		// files and grids
		//----------------------------------------------------------------------------------------------

		//<summary> The file name alone, without the browser's path (IE posts C:\dir\file.ext).
		public string StripPathFromFilename(string sFileName)
		{
			if (sFileName == null)
				return "";
			int i = Math.Max(sFileName.LastIndexOf('\\'), sFileName.LastIndexOf('/'));
			return sFileName.Substring(i + 1);
		}

		//<summary> A grid of members: iMode 0 gives mailto links (inactive without an address); 1 and 2 give checkboxes named by address, unticked or ticked, for the send forms.
		public void DisplayHtmlAffinityNameLinkGrid(int iMode, ArrayList nameHtmlArrayList, ArrayList emailArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iColumns = 3;
			BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			for (int i = 0; i < nameHtmlArrayList.Count; i++)
			{
				if (i % iColumns == 0)
					BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
				string sName = (string)nameHtmlArrayList[i];
				string sEmail = (i < emailArrayList.Count) ? (string)emailArrayList[i] : "";
				if (sEmail == null)
					sEmail = "";
				sEmail = sEmail.Trim();
				if (iMode == 0 || sEmail.Length == 0)
				{
					string sHtml = (iMode == 0 && sEmail.Length > 0)
						? "<a class=\"AffinityListerTable\" href=\"mailto:" + sEmail + "\">" + sName + "</a>"
						: sName;
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlCheckbox(sEmail, "Yes", iMode == 2, sName, false, responseBodyArrayList);
				}
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				if (i % iColumns == iColumns - 1 || i == nameHtmlArrayList.Count - 1)
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			}
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		}
	}
}
