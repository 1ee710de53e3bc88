using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class Backpack : Utility
	{
		//<summary>title of a dataset ("" when there is none)</summary>
		public string GetDatasetTitle(string sDatasetID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iDatasetID;
			if (!int.TryParse(sDatasetID, out iDatasetID))
			{
				return "";
			}
			object oTitle = Records.SubmitSqlExecuteScalarWithParameters("Select Title from Datasets where DatasetID = @DatasetID",
				new SqlParameter("@DatasetID", iDatasetID));
			return (oTitle == null) ? "" : ((string)oTitle).Trim();
		}

		//<summary>a path with its backslashes turned into forward slashes</summary>
		public string ReplaceBackslashWithForwardSlash(string sPath)
		{
			return sPath.Replace('\\', '/');
		}
	}
}
