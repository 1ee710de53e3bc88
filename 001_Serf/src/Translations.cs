namespace Serf
{
    using System;
    using System.Web;
    using System.Collections;
    using TransConstants = Serf.c;

    public partial class Translations : Utility
    {
        /// <summary>
        /// Returns null, not an empty string, when no row matches, so callers can tell a missing
        /// translation from an empty one.
        /// </summary>
        public String GetTranslatedStringFromTranslationsTable(int iTransConstant, String sTransID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// This method accesses the Translations table and gets the translation for the 
			// translation constant, in the right country, with the right transID.

			bool bStringFoundInTranslationsTable = false;
			String sTranslatedString = "";
			// The constant selects a loaded row, and that row's key is the Parameter looked up in
			// the table.
			String sTransKey = TransConstants.sTransKeys[TransConstants.iLoadedRowOfTransConstant[iTransConstant]];
			int iTransID;

			if (sTransKey != null && sTransKey.Length > 0 && Int32.TryParse(sTransID, out iTransID))
			{
				// Quotes are doubled so a key containing an apostrophe stays one SQL literal;
				// TransID is an already parsed int.
				String sSqlText = "Select Value from Translations where Parameter = '" + sTransKey.Replace("'", "''") + "' and TransID = " + iTransID;

				Object oResult = SubmitSqlExecuteScalar(sSqlText, userHash);

				if (oResult != null)
				{
					bStringFoundInTranslationsTable = true;
					sTranslatedString = (String)oResult;
					if (sTranslatedString == null) sTranslatedString = "";
				}
			}
			// Strips the eight-character "~~file~~" marker; the rest names the file holding the
			// real text.
			if (sTranslatedString.StartsWith("~~file~~"))
			{
				// the actual value of the string is in the specified file
				sTranslatedString = GetSegmentsFromLongStringIntoString(sTranslatedString.Substring(8), false, userHash, responseBodyArrayList);
			}
			if (bStringFoundInTranslationsTable)
				return sTranslatedString;
			else
				return null;
		}

    }
}
