using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The item look-ups that the syllabus's item pages (Item.DiagnosesAndCopiedElements.cs) call.
	//</summary>
	public partial class Item : Utility
	{
		//<summary>the kind of a module in lower case, for links in running text ("return to the exam")</summary>
		public String GetLowerCaseTypeOfModule(String sModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList).ToLower();
		}
	}
}
