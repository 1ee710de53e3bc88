using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		//<summary>
		//Loads c's portal lists (id, owner, title, and the Portals parameters 1 domain name, 2 course, 3 role, 4 ticket office,
		//5 connection string, 6 title bar) from PortalIndex and Portals; a deleted portal keeps its row with an empty title.
		//</summary>
		public void SetUpPortals(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList ids = new ArrayList(), owners = new ArrayList(), titles = new ArrayList(), domainNames = new ArrayList(),
				courseIDs = new ArrayList(), roleIDs = new ArrayList(), ticketOfficeIDs = new ArrayList(),
				connectionStrings = new ArrayList(), titleBars = new ArrayList();

			SqlDataReader dataReader = SubmitSqlExecuteReader("select PortalID, OwnerID, Title from PortalIndex where Title <> '' order by PortalID", true, userHash);
			if (dataReader == null)
				return;
			while (dataReader.Read())
			{
				ids.Add((int)dataReader["PortalID"]);
				owners.Add((int)dataReader["OwnerID"]);
				titles.Add(ConvertHtmlHexCodesToChars(((string)dataReader["Title"]).Trim(), false));
			}
			dataReader.Close();

			for (int i = 0; i < ids.Count; i++)
			{
				int iCourseID = 0, iRoleID = 0, iTicketOfficeID = 0;
				int.TryParse(GetPortalParameter((int)ids[i], 2, userHash), out iCourseID);
				int.TryParse(GetPortalParameter((int)ids[i], 3, userHash), out iRoleID);
				int.TryParse(GetPortalParameter((int)ids[i], 4, userHash), out iTicketOfficeID);
				domainNames.Add(GetPortalParameter((int)ids[i], 1, userHash));
				courseIDs.Add(iCourseID);
				roleIDs.Add(iRoleID);
				ticketOfficeIDs.Add(iTicketOfficeID);
				connectionStrings.Add(GetPortalParameter((int)ids[i], 5, userHash));
				titleBars.Add(GetPortalParameter((int)ids[i], 6, userHash));
			}

			c.portalIDArrayList = ids;
			c.portalOwnerIDArrayList = owners;
			c.portalTitleArrayList = titles;
			c.portalDomainNameArrayList = domainNames;
			c.portalCourseIDArrayList = courseIDs;
			c.portalRoleIDArrayList = roleIDs;
			c.portalTicketOfficeIDArrayList = ticketOfficeIDs;
			c.portalDatabaseConnectionStringArrayList = connectionStrings;
			c.portalTitleBarStringArrayList = titleBars;
		}

		//<summary> the value of a portal's parameter in the Portals table, as stored, or "" when it has none
		protected string GetPortalParameter(int iPortalID, int iParameter, Hashtable userHash)
		{
			return GetItemsSqlString("select Value from Portals where PortalID = @p0 and Parameter = @p1", iPortalID, iParameter);
		}

		//<summary> the portal's title bar text (Portals parameter 6)
		public string GetPortalTitleBarText(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 6, userHash);
		}

		//<summary> the portal's description metatag text (Portals parameter 7)
		public string GetPortalDescriptionMetatagText(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 7, userHash);
		}

		//<summary> the portal's keywords metatag text (Portals parameter 8)
		public string GetPortalKeywordsMetatagText(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 8, userHash);
		}

		//<summary> the scheme and host name through which the request came, e.g. http://www.example.org (how portals name their domains)
		public string GetHttpDomainNameOfRequest(HttpContext context)
		{
			return context.Request.Url.Scheme + "://" + context.Request.Url.Host;
		}

		//<summary> the style of the course that a portal shows, or -1
		public int GetStyleOfPortalID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iCourseID = 0;
			if (!int.TryParse(GetPortalParameter(iPortalID, 2, userHash), out iCourseID))
				return -1;
			return GetItemsSqlInt("select StyleID from Courses where CourseID = @p0", -1, iCourseID);
		}

		//<summary>
		//The hash of the password typed with the salt stored for the name typed (Users.Password holds the salt, Users.Hash
		//the hash); "" when nothing was typed or no user of that name has a hash.
		//</summary>
		public string getHashOfSaltAndPasswordForUserLoggingOnUnderThisName(string sName, string sPassword, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sName == null || sName == "" || sPassword == null || sPassword == "")
				return "";
			object O = SubmitSqlExecuteScalarWithParameters("select Password from Users where SerfName = @p0 and Hash is not null", ConvertCriticalCharsToHtmlHexCodes(sName));
			if (O == null || !(O is string))
				return "";
			return CreatePasswordHash(sPassword, (string)O);
		}

		//<summary> the syllabus position where the user last was (Users.Event)
		public int GetEventPositionFromUsersTable(int iID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Event from Users where UserID = @p0", 0, iID);
		}

		//<summary> links the style sheets that the style names (StyleSheet1 to StyleSheet3; a name is under the Serf web directory)
		public void HtmlLinkInAnyStyleSheets(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			for (int i = 1; i <= 3; i++)
			{
				string sStyleSheet = userHash["StyleSheet" + i] as string;
				if (!IsStyleValueSet(sStyleSheet))
					continue;
				sStyleSheet = sStyleSheet.Trim();
				if (!sStyleSheet.StartsWith("http"))
					sStyleSheet = c.sSerfWebDirectoryURL + sStyleSheet;
				responseBodyArrayList.Add("<link href=\"" + sStyleSheet + "\" rel=\"stylesheet\" type=\"text/css\" />\r");
			}
		}

		//<summary>
		//Creates the head lines of the page in userHash["RHAL"], which SerfRequestHandler writes into the head: the title,
		//the style's style sheets and the style's HtmlHead.
		//</summary>
		public void CreateHtmlHeader(bool bTitle, bool bStyleSheets, bool bStyleHead, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList responseHeadArrayList = userHash["RHAL"] as ArrayList;
			if (responseHeadArrayList == null)
				return;
			if (bTitle)
				responseHeadArrayList.Add("<title>" + (c.sTitleBar != null ? c.sTitleBar : "Serf's Up!") + "</title>\r");
			if (bStyleSheets)
				HtmlLinkInAnyStyleSheets(userHash, responseHeadArrayList);
			string sHtmlHead = userHash["HtmlHead"] as string;
			if (bStyleHead && sHtmlHead != null && sHtmlHead.Trim().Length > 0)
			{
				ArrayList messages = new ArrayList();
				sHtmlHead = sHtmlHead.Trim();
				if (sHtmlHead.StartsWith("~~file~~"))
					sHtmlHead = GetSegmentsFromLongStringIntoString(sHtmlHead.Substring(8), false, userHash, messages);
				sHtmlHead = ConvertHtmlHexCodesToChars(sHtmlHead, false);
				responseHeadArrayList.Add(ReplaceSerfSpecialCodesInText(sHtmlHead, userHash, messages) + "\r");
			}
		}

		//<summary> concludes a column, its row and its table begun with style (Begin...WithStyle)
		public void ConcludeHtmlColumRowAndTable(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		}

		//<summary> warns a user who logs on that the same logon is already in use from another address
		public void AppendHtmlAlreadyRunningWarning(string sAlreadyRunningAtURL, bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlGenericFieldFrame(bCenter, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Note: this logon was already in use from " + HttpUtility.HtmlEncode(sAlreadyRunningAtURL)
				+ ". That session has ended; if it was not yours, please change your password.", true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(bCenter, responseBodyArrayList);
		}
	}
}
