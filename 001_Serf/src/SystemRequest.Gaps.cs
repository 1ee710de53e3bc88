using System;
using System.Collections;
using System.IO;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
		//<summary>copies a file over any file of the same name; false when it could not be copied
		public bool CopyFileFromTo(string sFromFilename, string sToFilename)
		{
			try
			{
				File.Copy(sFromFilename, sToFilename, true);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		//<summary>ItemID of the control panel (AdministratorsPanels) in the administrator's first or second place; 0 (the default panel) when none is set
		public int GetAdministratorPanelSetting(int iAdministratorID, int iStackOrder, Hashtable userHash)
		{
			return GetItemsSqlInt("select ItemID from AdministratorsPanels where UserID = @p0 and StackOrder = @p1", 0, iAdministratorID, iStackOrder);
		}

		//<summary>ItemID of the menu bar (InstructAdminMenuBars) in the user's first or second place; 0 (the default menu bar) when none is set
		public int GetMenuBarSetting(int iUserID, int iStackOrder, Hashtable userHash)
		{
			return GetItemsSqlInt("select ItemID from InstructAdminMenuBars where UserID = @p0 and StackOrder = @p1", 0, iUserID, iStackOrder);
		}

		//<summary>UserID of the user whose state (States) carries this session id as its token; -1 when there is none
		public int getUserIDfromSessionID(string sSessionID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select ID from States where Token = @p0", -1, sSessionID);
		}

		//<summary>undoes EncryptSerfVariableWithSerfVariableShifter: each digit shifted back by the Serf variable shifter (sSerfVariableShifter), other characters as they are
		public string DecryptSerfVariableWithSerfVariableShifter(string sValue)
		{
			return new Item().EncryptSerfVariableWithSerfVariableShifter(sValue, -1);
		}

		//<summary>OwnerID of the syllabus (Syllabi); 0 when there is no such syllabus
		public int GetOwnerOfSyllabus(int iSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select OwnerID from Syllabi where SyllabusID = @p0", 0, iSyllabusID);
		}

		//<summary>moves an old text file (named as a "~~file~~" value names it) into its long-strings table, in place of any string kept
		//there under the same keys; 1 when it was moved, 0 when the name stands for no long string or it could not be stored
		public int PutTextFileIntoLongStringsTable(string sStrippedFilename, string sFilename, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int[] k = new int[13];
			string s1, s2;
			int iTable = GetLongStringKeysFromName(sStrippedFilename, k, out s1, out s2);
			if (iTable == 0) return 0;
			string sText = File.ReadAllText(sFilename);
			DeleteLongStringFromLongStringsTable(iTable, k[0], k[1], k[2], k[3], k[4], k[5], k[6], k[7], k[8], k[9], k[10], k[11], k[12], s1, s2, userHash, responseBodyArrayList);
			bool bStored = PutStringIntoLongStringsTable(sText, iTable, k[0], k[1], k[2], k[3], k[4], k[5], k[6], k[7], k[8], k[9], k[10], k[11], k[12], s1, s2, userHash, responseBodyArrayList);
			return bStored ? 1 : 0;
		}
	}
}
