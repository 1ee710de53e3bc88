using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//Look-ups that the item analysis needs.
	//</summary>
	public partial class ItemAnalysis : Utility
	{
		//<summary>which area (counted from 1 among the judged areas, elements 31 and 32) of an image map the element at a position is; 0 when none</summary>
		public int GetImageMapAreaNumberForParameterPosition(String sItemID, String sPosition, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetNumberAmongElementsOfItem(sItemID, sPosition, new int[] { 31, 32 });
		}
	}
}
