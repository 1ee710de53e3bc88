using System;
using System.Collections;

namespace Serf
{
	public partial class Announcements : Utility
	{
		//<summary>a url with each space written as %20, as a link's href needs it
		public string ReplaceSpaceWithPercentTwenty(string sUrl)
		{
			if (sUrl == null) return "";
			return sUrl.Replace(" ", "%20");
		}
	}
}
