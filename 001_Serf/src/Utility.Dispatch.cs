using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Web;

namespace Serf
{
	public partial class Utility
	{
		//<summary> held while the first request sets Serf up
		private static object oInitializationLock = new object();

		//<summary>
		//An area joins here the commands that a user who is not logged on may give (a handler that builds a whole page):
		//it sets bHandled when the command is one of its own and it has written the answer.
		//</summary>
		partial void DispatchVisitorCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);

		//<summary>
		//ProcessSerfRequest reads the command in the url (the text after ?), loads the settings, sets up an empty
		//database, loads the user's state into userHash and hands the command to its handler. The page is left in
		//userHash["RBAL"] (body lines) and userHash["RHAL"] (head lines); userHash is the caller's parameters table.
		//</summary>
		public void ProcessSerfRequest(HttpContext context, int iRequestNumber, Hashtable userHash)
		{
			HttpRequest request = context.Request;
			HttpResponse response = context.Response;

			ArrayList responseBodyArrayList = new ArrayList(512);
			ArrayList responseHeadArrayList = new ArrayList(32);
			userHash["RBAL"] = responseBodyArrayList;
			userHash["RHAL"] = responseHeadArrayList;
			userHash["HttpRequest"] = request;
			userHash["HttpResponse"] = response;
			userHash["HttpContext"] = context;
			userHash["UniqueID"] = "";
			userHash["SessionBeginTime"] = new JavaDate();
			userHash["URL"] = request.UserHostAddress;
			InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);

			//make sure configuration parameters are loaded
			if (c.sFilenameOfSerfConfig == null || c.dtDateTimeOfSerfConfig != File.GetLastWriteTime(c.sFilenameOfSerfConfig))
			{
				ReadConfigurationParameters();
			}

			//extract the command string, and with session ids in the url the "(sessionid)" in front of it
			string sCommand = ConvertHtmlHexCodesToChars(request.RawUrl, false);
			int pos = sCommand.IndexOf("?");
			if (pos == -1)
				sCommand = "";
			else
				sCommand = Uri.UnescapeDataString(sCommand.Substring(pos + 1)); //browsers send a link's ">" as %3E
			if (c.iAuthentication == c.AUTHENTICATEbySESSIONIDinURL)
			{
				string sSessionID = "";
				int firstLeftParen = sCommand.IndexOf("(");
				int firstRightParen = sCommand.IndexOf(")");
				if (firstLeftParen >= 0 && firstLeftParen < firstRightParen)
				{
					sSessionID = sCommand.Substring(firstLeftParen + 1, firstRightParen - (firstLeftParen + 1));
					sCommand = sCommand.Substring(firstRightParen + 1);
				}
				userHash["SessionIDinURL"] = sSessionID;
			}
			userHash["Command"] = sCommand;

			//list this request among the commands being processed (BodyWriter removes it when done)
			lock (c.currentCommandProcessingHashtable.SyncRoot)
			{
				c.currentCommandProcessingHashtable[iRequestNumber.ToString()] = sCommand;
				c.currentCommandUrlSourceHashtable[iRequestNumber.ToString()] = request.UserHostAddress;
				c.currentCommandProcessingTimestampHashtable[iRequestNumber.ToString()] = DateTime.Now;
				c.currentCommandThreadIDHashtable[iRequestNumber.ToString()] = Thread.CurrentThread.ManagedThreadId;
			}

			//on the first request, set up the database (every table, the default style and SerfAdmin when it is empty)
			if (!c.bSerfHasInitialized)
			{
				lock (oInitializationLock)
				{
					if (!c.bSerfHasInitialized)
					{
						Tables tables = new Tables();
						ArrayList errorArrayList = new ArrayList();
						if (tables.seeIfTableExists("Users", false, errorArrayList, userHash, responseBodyArrayList) > 0)
						{
							tables.create(userHash, responseBodyArrayList);
						}
						c.iSerfTablesNotExisting = tables.SeeIfAllSerfTablesExist(userHash, responseBodyArrayList);
						if (c.iSerfTablesNotExisting == 0)
						{
							tables.MakeDesignChangesOnOldTables(userHash, responseBodyArrayList);
							tables.seedGlobalColumnIdentities(userHash);
							SetUpPortals(userHash, responseBodyArrayList);
							States expiredStates = new States();
							expiredStates.DeleteExpiredStates(userHash);
							c.bDeletedExpiredStates = true;
							c.bSerfHasInitialized = true;
						}
					}
				}
			}

			//while tables are missing, Serf refuses logons and shows what setting up the tables reported
			if (c.iSerfTablesNotExisting > 0)
			{
				for (int i = 0; i < c.monitorMessageArrayList.Count; i++)
				{
					responseBodyArrayList.Add("<p>" + c.monitorMessageArrayList[i] + "</p>\r");
				}
				responseBodyArrayList.Add("<p>" + c.iSerfTablesNotExisting + " of Serf's tables do not exist; Serf must refuse logon requests until the tables exist and Serf is restarted.</p>\r");
				return;
			}

			//a request through a portal's domain name gets that portal's course
			string sHost = GetHttpDomainNameOfRequest(context);
			for (int i = 0; i < c.portalIDArrayList.Count; i++)
			{
				if (((string)c.portalDomainNameArrayList[i]).ToLower().Equals(sHost.ToLower()))
				{
					userHash["PortalID"] = (int)c.portalIDArrayList[i];
					userHash["PortalCourseID"] = (int)c.portalCourseIDArrayList[i];
				}
			}

			LogonRequest logonRequest = new LogonRequest();

			//the commands of logging on and off, which build their own pages
			if (sCommand == "" || sCommand == "Logon")
			{
				VirginRequest(false, userHash, responseBodyArrayList);
				return;
			}
			if (sCommand == "HomePage")
			{
				logonRequest.Exec(userHash, request, response, false, false, false, "", "", responseBodyArrayList);
				if (userHash.ContainsKey("Token"))
				{
					SetTokenCookie((long)userHash["Token"], response);
				}
				return;
			}
			if (sCommand.ToLower() == "logout")
			{
				States logoutStates = new States();
				logoutStates.isUserTrusted(userHash, false);
				FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
				logonRequest.Logout(false, "", userHash, responseBodyArrayList);
				if (userHash.ContainsKey("Token"))
				{
					SetTokenCookie((long)userHash["Token"], response);
				}
				return;
			}
			if (sCommand == "Ticket" || sCommand == "TicketValidation" || sCommand == "UserSelectedNameAndPassword")
			{
				FillHashWithCriticalStyleValues(userHash);
				FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
				if (sCommand == "Ticket")
					logonRequest.DisplayTicketForm(userHash, responseBodyArrayList);
				else if (sCommand == "TicketValidation")
					logonRequest.TicketValidation(userHash, responseBodyArrayList);
				else
					logonRequest.UserSelectedNameAndPassword(userHash, responseBodyArrayList);
				return;
			}

			//the forgotten-password commands begin their pages; the page is concluded here
			bool bForgottenPasswordCommand = true;
			if (sCommand == "ForgotPassword")
				logonRequest.DisplayForgotPasswordForm(userHash, request, response, false, responseBodyArrayList);
			else if (sCommand == "ResetPassword")
				logonRequest.HandleForgotPasswordForm(userHash, request, response, false, responseBodyArrayList);
			else if (sCommand.StartsWith("resetPassword"))
				logonRequest.DisplayResetPasswordForm(sCommand, request, response, userHash, responseBodyArrayList);
			else if (sCommand == "changeForgottenPassword")
				logonRequest.changeForgottenPassword(sCommand, request, response, userHash, responseBodyArrayList);
			else
				bForgottenPasswordCommand = false;
			if (bForgottenPasswordCommand)
			{
				ConcludeHtmlFile(false, true, 14, userHash, responseBodyArrayList);
				return;
			}

			//commands that need no logon (an area joins them in its DispatchVisitorCommands); their handlers build whole pages
			bool bVisitorCommand = false;
			DispatchVisitorCommands(sCommand, userHash, responseBodyArrayList, ref bVisitorCommand);
			if (bVisitorCommand)
			{
				return;
			}

			//every other command is for a user who is logged on; others get the security check and the logon form
			States states = new States();
			int iUserType = states.isUserTrusted(userHash, true);
			if (iUserType == 0)
			{
				//isUserTrusted writes the security check for an expired state; a browser with no state gets the logon page
				if (responseBodyArrayList.Count == 0)
				{
					VirginRequest(false, userHash, responseBodyArrayList);
				}
				return;
			}
			long lToken = states.updateStateInfo(userHash, responseBodyArrayList);
			SetTokenCookie(lToken, response);
			LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer(userHash);

			//the home page (Home followed by the contents and assignments panel mode)
			int iPanelMode = 0;
			if (sCommand.StartsWith("Home") && int.TryParse(sCommand.Substring(4), out iPanelMode))
			{
				userHash["ExpandContentAssignmentPanel"] = (iPanelMode == c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL) ? "yes" : "no";
				logonRequest.LogonFramesetResponse(userHash, responseBodyArrayList);
				return;
			}

			BeginHtmlFile(responseBodyArrayList, true, userHash);

			//the control panel's Change Levels links: a level at or below the highest one that the logon permits
			int iChosenLevel = Array.IndexOf(new string[] { "ChangeLevelSystem", "ChangeLevelAdmin", "ChangeLevelInstructor", "ChangeLevelAssistant", "ChangeLevelStudent" }, sCommand) + 1;
			if (iChosenLevel > 0)
			{
				if (iChosenLevel >= (int)userHash["Type"])
				{
					userHash["Level"] = iChosenLevel;
					states.updateStateInfo(userHash, responseBodyArrayList);
				}
				AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
				AppendHtmlBanner(userHash, 1, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else if (!DispatchCommandToAreas(sCommand, userHash, responseBodyArrayList))
			{
				AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
				AppendHtmlBanner(userHash, 1, responseBodyArrayList);
				AppendHtmlTotalFeedbackMessage("Unknown Command",
					"Serf does not know the command " + HttpUtility.HtmlEncode(sCommand) + ".",
					"Please choose one of the options below.", "", "", userHash, responseBodyArrayList);
			}
			//a handler that saved the state again (a course switch) gave it a new token
			if (userHash.ContainsKey("Token") && (long)userHash["Token"] != lToken)
			{
				SetTokenCookie((long)userHash["Token"], response);
			}

			//a handler that served a file itself has written everything
			if (userHash.ContainsKey("ServedLocalFile"))
			{
				return;
			}
			ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
			CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
		}

		//<summary>
		//SetTokenCookie gives the browser the token that identifies its state (not with session ids in the url).
		//</summary>
		private void SetTokenCookie(long lToken, HttpResponse response)
		{
			if (c.iAuthentication == c.AUTHENTICATEbySESSIONIDinURL)
				return;
			HttpCookie tokenCookie = new HttpCookie("TOKEN", lToken.ToString());
			if (!c.bRamCookies)
				tokenCookie.Expires = DateTime.Now.Add(new System.TimeSpan(0, 0, c.iCookieTime, 0));
			response.SetCookie(tokenCookie);
			response.ExpiresAbsolute = DateTime.Now;
		}
	}
}
