using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//Look-ups that the item analysis needs.
	//</summary>
	public partial class ItemAnalysis : Utility
	{
		//<summary>which area (counted from 1 among the judged areas, elements 31 and 32) of an image map a response names; 0 when none.
		//The response is the clicked area's place (from 0) among the item's elements, as the Area link sends it.</summary>
		public int GetImageMapAreaNumberForParameterPosition(String sItemID, String sResponse, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iResponse;
			if (sResponse == null || !int.TryParse(sResponse.Trim(), out iResponse)) return 0;
			return GetNumberAmongElementsOfItem(sItemID, "" + (iResponse + 1), new int[] { 31, 32 });
		}
	}
}
