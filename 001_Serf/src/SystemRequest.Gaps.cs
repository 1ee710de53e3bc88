using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;

namespace Serf
{
	public partial class SystemRequest : Utility
	{
		//<summary>runs one query that returns one value, taking its values as parameters; null when nothing (or DBNull) comes back
		public static object SubmitSqlExecuteScalarWithSqlParameters(string sSql, params SqlParameter[] parameters)
		{
			using (SqlConnection sqlConnection = new SqlConnection(c.sSqlConnectionString))
			{
				sqlConnection.Open();
				SqlCommand sqlCommand = new SqlCommand(sSql, sqlConnection);
				sqlCommand.Parameters.AddRange(parameters);
				object oResult = sqlCommand.ExecuteScalar();
				if (oResult is DBNull)
				{
					return null;
				}
				return oResult;
			}
		}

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
			object oItemID = SubmitSqlExecuteScalarWithSqlParameters("select ItemID from AdministratorsPanels where UserID = @UserID and StackOrder = @StackOrder",
				new SqlParameter("@UserID", iAdministratorID), new SqlParameter("@StackOrder", iStackOrder));
			return (oItemID == null) ? 0 : Convert.ToInt32(oItemID);
		}

		//<summary>ItemID of the menu bar (InstructAdminMenuBars) in the user's first or second place; 0 (the default menu bar) when none is set
		public int GetMenuBarSetting(int iUserID, int iStackOrder, Hashtable userHash)
		{
			object oItemID = SubmitSqlExecuteScalarWithSqlParameters("select ItemID from InstructAdminMenuBars where UserID = @UserID and StackOrder = @StackOrder",
				new SqlParameter("@UserID", iUserID), new SqlParameter("@StackOrder", iStackOrder));
			return (oItemID == null) ? 0 : Convert.ToInt32(oItemID);
		}

		//<summary>UserID of the user whose state (States) carries this session id as its token; -1 when there is none
		public int getUserIDfromSessionID(string sSessionID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oUserID = SubmitSqlExecuteScalarWithSqlParameters("select ID from States where Token = @Token",
				new SqlParameter("@Token", sSessionID));
			return (oUserID == null) ? -1 : Convert.ToInt32(oUserID);
		}

		//<summary>undoes EncryptSerfVariableWithSerfVariableShifter: each digit shifted back by the Serf variable shifter (sSerfVariableShifter), other characters as they are
		public string DecryptSerfVariableWithSerfVariableShifter(string sValue)
		{
			if (sValue == null || c.sSerfVariableShifter == null || c.sSerfVariableShifter.Length == 0) return sValue;
			string sResult = "";
			int iWhichShifter = -1;
			for (int z = 0; z < sValue.Length; z++)
			{
				int ichar = sValue[z];
				iWhichShifter++;
				if (iWhichShifter == c.sSerfVariableShifter.Length) iWhichShifter = 0;
				if (ichar < 48 || ichar > 57)
				{
					sResult = sResult + (char)ichar;
					continue;
				}
				int iNewChar = ichar - c.sSerfVariableShifter[iWhichShifter];
				while (iNewChar < 48) iNewChar = iNewChar + 10;
				sResult = sResult + (char)iNewChar;
			}
			return sResult;
		}

		//<summary>OwnerID of the syllabus (Syllabi); 0 when there is no such syllabus
		public int GetOwnerOfSyllabus(int iSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oOwnerID = SubmitSqlExecuteScalarWithSqlParameters("select OwnerID from Syllabi where SyllabusID = @SyllabusID",
				new SqlParameter("@SyllabusID", iSyllabusID));
			return (oOwnerID == null) ? 0 : Convert.ToInt32(oOwnerID);
		}
	}
}
