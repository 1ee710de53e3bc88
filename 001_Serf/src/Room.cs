using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	//<summary>
	//A virtual room groups courses (Rooms table; Courses.RoomID names the room a course is in),
	//so that their gradebooks can be shown together.
	//</summary>
	public class Room : Utility
	{
		//<summary>returns the RoomID of the course, or 0 when the course is in no room</summary>
		public int getRoomIDforCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oRoomID = Records.SubmitSqlExecuteScalarWithParameters("Select RoomID from Courses where CourseID = @CourseID",
				new SqlParameter("@CourseID", iCourseID));
			if ((oRoomID == null) || (oRoomID is DBNull))
			{
				return 0;
			}
			return (int)oRoomID;
		}
	}
}
