using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	public partial class Portal : Utility
	{
		//<summary>the domain name through which users enter the portal
		public String GetPortalDomainName(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 1, userHash);
		}

		//<summary>CourseID of the portal's course, as text
		public String GetPortalCourseID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 2, userHash);
		}

		//<summary>ID of the role that the portal gives its users, as text
		public String GetPortalRoleID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 3, userHash);
		}

		//<summary>ID of the portal's ticket office, as text
		public String GetPortalTicketOfficeID(int iPortalID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetPortalParameter(iPortalID, 4, userHash);
		}
	}
}
