using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class Portal : Utility
	{
		//<summary>the value of a portal's parameter (Portals: 1 domain name, 2 course, 3 role, 4 ticket office) as stored, or "" when it has none
		private string GetPortalParameterValue(int iPortalID, int iParameter)
		{
			object oValue = SystemRequest.SubmitSqlExecuteScalarWithSqlParameters("select Value from Portals where PortalID = @PortalID and Parameter = @Parameter",
				new SqlParameter("@PortalID", iPortalID), new SqlParameter("@Parameter", iParameter));
			return (oValue == null) ? "" : ((string)oValue).Trim();
		}

		//<summary>the domain name through which users enter the portal
		public String GetPortalDomainName(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameterValue(iPortalID, 1);
		}

		//<summary>CourseID of the portal's course, as text
		public String GetPortalCourseID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameterValue(iPortalID, 2);
		}

		//<summary>ID of the role that the portal gives its users, as text
		public String GetPortalRoleID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameterValue(iPortalID, 3);
		}

		//<summary>ID of the portal's ticket office, as text
		public String GetPortalTicketOfficeID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameterValue(iPortalID, 4);
		}
	}
}
