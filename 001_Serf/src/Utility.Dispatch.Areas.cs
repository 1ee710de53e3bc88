using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//Each area of Serf joins its commands to the dispatch in a file of its own
	//(Utility.Dispatch.<Area>.cs) by implementing its partial method: it sets bHandled
	//when the command is one of its own and it has written the answer.
	//</summary>
	public partial class Utility
	{
		partial void DispatchSystemCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchCourseCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchSyllabusCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchItemCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchRecordsCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchAffinityCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);
		partial void DispatchImportExportCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled);

		//hands a command to the area that handles it; false when no area knows it
		public bool DispatchCommandToAreas(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			bool bHandled = false;
			DispatchSystemCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchCourseCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchSyllabusCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchItemCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchRecordsCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchAffinityCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			if (!bHandled) DispatchImportExportCommands(sCommand, userHash, responseBodyArrayList, ref bHandled);
			return bHandled;
		}
	}
}
