using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		//<summary>
		//The keys of userHash that belong to the request and the session rather than to the user's logon and style.
		//</summary>
		private static string[] sSessionVariables = { "RBAL", "RHAL", "HttpRequest", "HttpResponse", "HttpContext", "RequestCounter",
			"UniqueID", "Command", "SessionBeginTime", "URL", "SessionIDinURL", "PortalID", "PortalCourseID", "UserIDfromRegistering" };

		//<summary>
		//Finds the state row of the user making this request: by the TOKEN cookie and the address (AUTHENTICATEbyIPADDRESS),
		//by the user id in the cookie and the address (AUTHENTICATEbyUSERIDandIPADDRESS), by the user id in the cookie
		//(AUTHENTICATEbyUSERID) or by the session id in the url (AUTHENTICATEbySESSIONIDinURL). Returns the row's values
		//(iUserID, iUserType, iChosenLevel, lTime, iCourse, iSyllabus, iEvent, iStyle, iCalendar), or an empty table.
		//</summary>
		public Hashtable GetUserStateValuesFromStatesTable(Hashtable userHash, HttpRequest request)
		{
			Hashtable states = new Hashtable();
			string sWhere = null;
			long lToken = 0;
			Object oKey = null;

			if (c.iAuthentication == c.AUTHENTICATEbySESSIONIDinURL)
			{
				string sSessionID = (string)userHash["SessionIDinURL"];
				if (sSessionID == null)
				{
					string rawURL = ConvertHtmlHexCodesToChars(request.RawUrl, false);
					int firstLeftParen = rawURL.IndexOf("(");
					int firstRightParen = rawURL.IndexOf(")");
					if (firstLeftParen >= 0 && firstLeftParen < firstRightParen)
						sSessionID = rawURL.Substring(firstLeftParen + 1, firstRightParen - (firstLeftParen + 1));
				}
				if (sSessionID != null && sSessionID.Length > 0)
				{
					sWhere = "Token = @p0";
					oKey = sSessionID;
				}
			}
			else
			{
				HttpCookie tokenCookie = request.Cookies["TOKEN"];
				if (tokenCookie != null && long.TryParse(tokenCookie.Value, out lToken))
				{
					oKey = (c.iAuthentication == c.AUTHENTICATEbyIPADDRESS) ? (Object)("" + lToken) : lToken;
					if (c.iAuthentication == c.AUTHENTICATEbyIPADDRESS)
						sWhere = "Token = @p0 and URL = @p1";
					else if (c.iAuthentication == c.AUTHENTICATEbyUSERIDandIPADDRESS)
						sWhere = "ID = @p0 and URL = @p1";
					else if (c.iAuthentication == c.AUTHENTICATEbyUSERID)
						sWhere = "ID = @p0";
				}
			}
			if (sWhere == null)
				return states;

			string sql = "select ID, DateTime, Type, Aim, Course, Syllabus, Event, Calendar, Style from States where " + sWhere;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash, oKey, request.UserHostAddress);
			if (dataReader == null)
				return states;
			if (dataReader.Read())
			{
				long lTime = -1;
				long.TryParse(((string)dataReader["DateTime"]).Trim(), out lTime);
				states.Add("iUserID", (int)dataReader["ID"]);
				states.Add("iUserType", (short)dataReader["Type"]);
				states.Add("iChosenLevel", (short)dataReader["Aim"]);
				states.Add("lTime", lTime);
				states.Add("iCourse", (int)dataReader["Course"]);
				states.Add("iSyllabus", (int)dataReader["Syllabus"]);
				states.Add("iEvent", (int)dataReader["Event"]);
				states.Add("iStyle", (int)dataReader["Style"]);
				states.Add("iCalendar", (int)dataReader["Calendar"]);
			}
			dataReader.Close();
			return states;
		}

		//<summary>
		//Removes from userHash everything but the request and session variables (the logon, its course and the style).
		//</summary>
		public void ClearUserHashPreservingSessionVariables(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList keys = new ArrayList(userHash.Keys);
			foreach (object key in keys)
			{
				if (Array.IndexOf(sSessionVariables, key as string) < 0)
					userHash.Remove(key);
			}
		}

		//<summary>
		//Puts into userHash the values that every page needs before any style is known: no user, no course, no style.
		//</summary>
		public void FillHashWithCriticalStyleValues(Hashtable userHash)
		{
			userHash["Style"] = 0;
			userHash["Course"] = 0;
			userHash["Syllabus"] = 0;
			userHash["Event"] = 0;
			userHash["Calendar"] = 0;
			userHash["TimeZone"] = 0;
		}

		//<summary>
		//Fills targetHash with the parameters of the Serf default style and then with those of style nStyleIndex
		//(0 for the default style alone), from the style cache that Styles keeps.
		//</summary>
		public void FillHashWithStyleParameters(int nStyleIndex, Hashtable targetHash, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iDefaultStyleID = GetSerfDefaultStyleID(userHash);
			Styles styles = new Styles();
			int[] styleIDs = { iDefaultStyleID, nStyleIndex };
			for (int s = 0; s < styleIDs.Length; s++)
			{
				if (styleIDs[s] == 0 || (s == 1 && styleIDs[s] == iDefaultStyleID))
					continue;
				ArrayList parameterArrayList = (ArrayList)HttpRuntime.Cache["Style" + styleIDs[s] + "ParameterArrayList"];
				ArrayList valueArrayList = (ArrayList)HttpRuntime.Cache["Style" + styleIDs[s] + "ValueArrayList"];
				if (parameterArrayList == null || valueArrayList == null)
				{
					styles.loadStyleIntoCache(false, styleIDs[s], userHash, responseBodyArrayList);
					parameterArrayList = (ArrayList)HttpRuntime.Cache["Style" + styleIDs[s] + "ParameterArrayList"];
					valueArrayList = (ArrayList)HttpRuntime.Cache["Style" + styleIDs[s] + "ValueArrayList"];
					if (parameterArrayList == null || valueArrayList == null)
						continue;
				}
				for (int i = 0; i < parameterArrayList.Count; i++)
				{
					targetHash[parameterArrayList[i]] = valueArrayList[i];
				}
			}
			//the default style names its fill colors PrimaryFillColor and SecondaryFillColor; pages read FillColor1 and FillColor2
			if (!targetHash.ContainsKey("FillColor1") && targetHash.ContainsKey("PrimaryFillColor"))
				targetHash["FillColor1"] = targetHash["PrimaryFillColor"];
			if (!targetHash.ContainsKey("FillColor2") && targetHash.ContainsKey("SecondaryFillColor"))
				targetHash["FillColor2"] = targetHash["SecondaryFillColor"];
		}

		//<summary>
		//Returns the StyleID of the style titled "Serf Default Style" (Tables creates it), or 0.
		//</summary>
		public int GetSerfDefaultStyleID(Hashtable userHash)
		{
			object O = SubmitSqlExecuteScalar("select StyleID from StyleIndex where Title = 'Serf Default Style'", userHash);
			if (O == null || !(O is int))
				return 0;
			return (int)O;
		}

		//<summary>
		//Loads the user's copy and paste buffer (the CopyPaste row) into userHash; zeros when the buffer is empty.
		//</summary>
		public void TransferCopyAndPasteSettingsToUserHash(Hashtable userHash)
		{
			string[] columns = { "EventCopySyllabusID", "EventCopyStartPosition", "EventCopyStopPosition",
				"ItemCopyItemID", "ItemCopyStartPosition", "ItemCopyStopPosition" };
			for (int i = 0; i < columns.Length; i++)
				userHash[columns[i]] = 0;
			SqlDataReader dataReader = SubmitSqlExecuteReader("select * from CopyPaste where UserID = @p0", true, userHash, (int)userHash["ID"]);
			if (dataReader == null)
				return;
			while (dataReader.Read())
			{
				for (int i = 0; i < columns.Length; i++)
					userHash[columns[i]] = (int)dataReader[columns[i]];
			}
			dataReader.Close();
		}

		//<summary>
		//Answers a request that carries no command: the logon page (only the logon form for the Logon control).
		//</summary>
		public void VirginRequest(bool bThisIsLogonControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
			FillHashWithCriticalStyleValues(userHash);
			InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
			FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
			if (!bThisIsLogonControl)
			{
				BeginHtmlFile(responseBodyArrayList, true, userHash);
				SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
				SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
				BeginHtmlForm("post", c.bCenteringDueToSidebar, c.sMyIPAddress + "/Default.aspx?HomePage", responseBodyArrayList);
				AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
				DisplayLogonBroadcastMessage(userHash, responseBodyArrayList);
				AppendHtmlBanner(userHash, 0, responseBodyArrayList);
			}
			AppendHtmlLogonForm(true, bThisIsLogonControl, userHash, responseBodyArrayList);
			if (!bThisIsLogonControl)
			{
				ConcludeHtmlFile(true, c.bCenteringDueToSidebar, 3, userHash, responseBodyArrayList);
			}
		}

		//<summary>
		//With session ids in the url, puts "(sessionid)" after each "Default.aspx?" in the page so that links keep the session.
		//</summary>
		public void PutSessionIDintoSerfDefaultURL(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sSessionID = (string)userHash["SessionIDinURL"];
			if (sSessionID == null || sSessionID.Length == 0)
				return;
			for (int i = 0; i < responseBodyArrayList.Count; i++)
			{
				string s = responseBodyArrayList[i] as string;
				if (s != null && s.IndexOf("Default.aspx?") >= 0)
					responseBodyArrayList[i] = s.Replace("Default.aspx?", "Default.aspx?(" + sSessionID + ")");
			}
		}

		//<summary>
		//Sends the browser to sURL (the page the user came from) instead of answering with a page here.
		//</summary>
		public void RedirectUserToAnotherScreen(string sURL, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpResponse response = (HttpResponse)userHash["HttpResponse"];
			responseBodyArrayList.Clear();
			response.Redirect(sURL, true);
		}
	}
}
