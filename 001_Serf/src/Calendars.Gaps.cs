using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The calendars' own look-ups that their files call.
	//</summary>
	public partial class Calendars : Utility
	{
		//<summary>the title of a calendar (CalendarIndex), as its editors typed it; "" if there is no such calendar</summary>
		public string GetCalendarTitle(string sCalendarID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iCalendarID;
			if (sCalendarID == null || !int.TryParse(sCalendarID.Trim(), out iCalendarID)) return "";
			object oTitle = Syllabus.SubmitSqlExecuteScalarWithParameters("select Title from CalendarIndex where CalendarID = @p0", iCalendarID);
			if (oTitle == null) return "";
			return ConvertHtmlHexCodesToChars(((string)oTitle).Trim(), false);
		}
	}
}
