using System;
using System.Collections;

namespace Serf
{
	/// <summary>
	/// The affinity role check, which the controls (discussion forum, ezine, searcher, library,
	/// uploader) call on a Utility as well as the Affinity pages.
	/// </summary>
	public partial class Utility
	{
		//<summary> True (refused) when no role of the user in the current affinity grants the privilege; with bBail a refusal is also shown as Access Denied.
		public bool RefuseAccessBasedOnRole(int iPrivilegeCode, int iUserType, bool bBail, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Affinity affinity = (this as Affinity) ?? new Affinity();
			bool bRefuse = !affinity.UserHasAffinityPrivilege(iPrivilegeCode, iUserType, userHash, responseBodyArrayList);
			if (bRefuse && bBail)
				affinity.AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You do not have the privileges necessary for this operation.",
					"If you think you should, consult with your", "instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
			return bRefuse;
		}
	}
}
