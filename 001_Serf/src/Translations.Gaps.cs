/*
 * Writes an HTML dropdown with a leading "No Translation" option and then every TransIndex
 * translation in title order, marking as selected the option that matches sTransID.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class Translations : Utility
	{
		//<summary>a dropdown of the translations (TransIndex) whose option values are TransIDs, "0" being no translation; sTransID is selected
		public void displayMenuOfTranslations(string sMenuName, string sTransID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			BeginHtmlDropdownMenu(sMenuName, 1, responseBodyArrayList);
			bool isSelected = (sTransID == null || sTransID.Trim().Equals("") || sTransID.Trim().Equals("0"));
			AppendHtmlDropdownMenu("0", "No Translation", isSelected, responseBodyArrayList);

			SqlDataReader dataReader = SubmitSqlExecuteReader("Select TransID, Title from TransIndex order by Title", true, userHash);
			// When no reader comes back, the menu holds only the "No Translation" option, but it
			// is still concluded below so the markup closes.
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					string sID = ((int)dataReader["TransID"]).ToString();
					string sTitle = ConvertHtmlHexCodesToChars(((string)dataReader["Title"]).Trim(), false);
					// Matching compares trimmed text, so " 7 " selects TransID 7 while "07"
					// selects nothing.
					isSelected = (sTransID != null && sTransID.Trim().Equals(sID));
					AppendHtmlDropdownMenu(sID, sTitle, isSelected, responseBodyArrayList);
				}
				dataReader.Close();
			}
			ConcludeHtmlDropdownMenu(responseBodyArrayList);
		}
	}
}
