using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//Branch variables and sequencer buttons of the database viewer.
	//</summary>
	public partial class DataSources : Serf.Utility
	{
		//<summary>gives a branch variable that still holds "null" the value submitted for it; branch variables
		//are name~~|~~value pairs joined by ~~|~~</summary>
		public string ReplaceNullValuesIfFoundInBranchVariableString(string sBranchVariables, string sValue, string sVarName,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (sBranchVariables == null || sBranchVariables.Length == 0) return sBranchVariables;
			string[] tokens = sBranchVariables.Split(new string[] { "~~|~~" }, StringSplitOptions.None);
			for (int i = 0; i + 1 < tokens.Length; i += 2)
			{
				if (tokens[i].Equals(sVarName) && tokens[i + 1].Equals("null"))
					tokens[i + 1] = sValue;
			}
			return string.Join("~~|~~", tokens);
		}

		//<summary>for a menu with several values chosen (v1,v2,...), each SQL command is made once for every value</summary>
		public ArrayList ReplaceSubstringInStringFromCommaSeparatedListOfMultipleValues(string cSqlCommand, ArrayList al,
			string sTarget, string sValues, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			ArrayList alNew = new ArrayList();
			string[] values = sValues.Split(',');
			for (int m = 0; m < al.Count; m++)
			{
				for (int v = 0; v < values.Length; v++)
				{
					alNew.Add(ReplaceSubstringInString((string)al[m], sTarget, values[v].Trim(), userHash, responseBodyArrayList));
				}
			}
			return alNew;
		}

		//whether an element of the database viewer is a button that submits its part of the form
		private bool isDatabaseButtonElement(int iElement)
		{
			return iElement == c.ELEMENT_DB_ACTION_BUTTON || iElement == c.ELEMENT_DB_NEXT_SEQUENCER_BUTTON
				|| iElement == c.ELEMENT_DB_PREVIOUS_SEQUENCER_BUTTON || iElement == c.ELEMENT_DB_UPDATE_SEQUENCER_BUTTON;
		}

		//<summary>position of the nearest button before the button clicked, -1 when there is none</summary>
		public int getPositionOfPriorButton(int iPositionOfViewedElement, ArrayList daElement, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			for (int i = Math.Min(iPositionOfViewedElement, daElement.Count) - 1; i >= 0; i--)
			{
				if (isDatabaseButtonElement((int)daElement[i])) return i;
			}
			return -1;
		}

		//<summary>position of the nearest button after the button clicked, -1 when there is none</summary>
		public int getPositionOfNextButton(int iPositionOfViewedElement, ArrayList daElement, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			for (int i = iPositionOfViewedElement + 1; i < daElement.Count; i++)
			{
				if (isDatabaseButtonElement((int)daElement[i])) return i;
			}
			return -1;
		}
	}
}
