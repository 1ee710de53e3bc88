using static Serf.c;
using System;
using System.Collections;

namespace Serf {
public partial class Course : Utility {

//<summary>Sorts a list of course names (Prefix-Suffix-Sect-Term: Title^^^%%%^^^CourseID) into the sorted list, alphabetically.
public void SortArrayListIntoArrayList(ArrayList unsortedArrayList,
									   ArrayList sortedArrayList) {
	ArrayList workArrayList = new ArrayList(unsortedArrayList);
	workArrayList.Sort(StringComparer.OrdinalIgnoreCase);
	sortedArrayList.AddRange(workArrayList);
}

//<summary>True (refused) unless an administrator may reach the course: Serf assigns administrators
//every course there is (the switch list offers them all), so only a course that does not exist is refused.
public bool RefuseAccessBasedOnAdministratorAssignments(int nUserID,
														int nUserType,
														int nCourseID,
														bool bIssueFeedbackMessage,
														Hashtable userHash,
														ArrayList responseBodyArrayList) {
	bool bRefuse = true;
	if (nUserType <= 2 && Convert.ToInt32(SubmitSqlExecuteScalarWithParameters("select count(*) from Courses where CourseID = @p0", nCourseID)) > 0)
		bRefuse = false;
	if (bRefuse && bIssueFeedbackMessage)
		AppendHtmlTotalFeedbackMessage("Access to Course Denied",
									   "Your logon is not assigned to this course,",
									   "so your request has been denied.",
									   "If you think it should be, consult with your",
									   "Serf system staff.",
									   userHash, responseBodyArrayList);
	return bRefuse;
}

}
}
