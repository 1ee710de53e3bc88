using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class TicketOffice : Utility
	{
		//<summary>ItemID of the ticket office's registration item (TicketOfficeIndex); 0 when there is no such ticket office
		public int GetItemIDofTicketOffice(string sTicketOfficeID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iTicketOfficeID;
			if (!int.TryParse(sTicketOfficeID, out iTicketOfficeID)) return 0;
			object oItemID = SystemRequest.SubmitSqlExecuteScalarWithParameters("select ItemID from TicketOfficeIndex where TicketOfficeID = @TicketOfficeID",
				new SqlParameter("@TicketOfficeID", iTicketOfficeID));
			return (oItemID == null) ? 0 : Convert.ToInt32(oItemID);
		}

		//<summary>true when a user already has this e-mail address (stored with its critical characters as HTML codes)
		public bool doesEmailAlreadyExist(string sEmail, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oCount = SystemRequest.SubmitSqlExecuteScalarWithParameters("select count(*) from Users where Email = @Email",
				new SqlParameter("@Email", ConvertCriticalCharsToHtmlHexCodes(sEmail)));
			return (oCount != null) && (Convert.ToInt32(oCount) > 0);
		}

		//<summary>OwnerID of the roster (RosterIndex); 0 when there is no such roster
		public int getOwnerIDofRoster(short nRosterID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oOwnerID = SystemRequest.SubmitSqlExecuteScalarWithParameters("select OwnerID from RosterIndex where RosterID = @RosterID",
				new SqlParameter("@RosterID", (int)nRosterID));
			return (oOwnerID == null) ? 0 : Convert.ToInt32(oOwnerID);
		}
	}
}
