using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class CreateUser : Utility
	{
		//<summary>true when a user already holds this ticket (stored with its critical characters as HTML codes)
		public bool doesTicketAlreadyExist(string sTicket, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oCount = SystemRequest.SubmitSqlExecuteScalarWithParameters("select count(*) from Users where Ticket = @Ticket",
				new SqlParameter("@Ticket", ConvertCriticalCharsToHtmlHexCodes(sTicket)));
			return (oCount != null) && (Convert.ToInt32(oCount) > 0);
		}
	}
}
