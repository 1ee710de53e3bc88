using cSerf = Serf.c;
using System;
using System.Collections;

namespace Serf
{
public partial class Students : Utility
{
	//<summary>retries a module allows after the first try (Retries of its module-wide settings, section 1); 0 when none
	public int GetRetriesAllowedOnModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		return GetItemsSqlInt("select Retries from Modules where ModuleID = @p0 and Section = 1", 0, iModuleID);
	}

	//<summary>whether a module lets students review it afterwards (Reviewing of section 1: 1 yes)
	public int GetReviewingSettingForModule(int iModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		return GetItemsSqlInt("select Reviewing from Modules where ModuleID = @p0 and Section = 1", 0, iModuleID);
	}

	//<summary>when a section of a module shows its scores (Scoring: 1 after each item ... 4 never show scores or weights); -1 when there is no such section
	public int GetSectionScoring(int iModuleID, int iSection, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		return GetItemsSqlInt("select Scoring from Modules where ModuleID = @p0 and Section = @p1", -1, iModuleID, iSection);
	}

	//<summary>the course's total weight: the sum of the weights of all the syllabus's events that carry one (graded or not)
	public int sumWeightsInArrayList(ArrayList eventWeightArrayList, ArrayList eventTypeArrayList)
	{
		int iTotal = 0;
		for (int i = 0; i < eventWeightArrayList.Count; i++)
		{
			if (eventWeightArrayList[i] == null)
				continue;
			int iWeight = Convert.ToInt32(eventWeightArrayList[i]);
			if (iWeight > 0)
				iTotal += iWeight;
		}
		return iTotal;
	}
}
}
