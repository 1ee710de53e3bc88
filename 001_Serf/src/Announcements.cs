using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using System.Net.Mail; 

namespace Serf 
{
	/// <summary>
	/// Summary description for Announcements.
	/// </summary>
	public partial class Announcements : Utility 
	{
		public Announcements()
		{
		}

		/// <summary>
		/// Writes a Spry collapsible panel group with up to four panels, in this order: instructor
		/// announcements (left out when bExcludeInstructorPanel is set), course information,
		/// instructor information, and technical support (left out in wizard mode). Each panel body
		/// comes from displayPortletAnnouncements with the matching panel constant. The three
		/// iAnnouncementPanelToOpen values are 1-based positions in the rendered order, so leaving
		/// out the first panel shifts which panel a given number opens.
		/// </summary>
		public void PortletAnnouncements(int iAnnouncementPanelToOpen1, int iAnnouncementPanelToOpen2, int iAnnouncementPanelToOpen3, bool bExcludeInstructorPanel, bool bAnnouncementsWizard, int iEditorWidth, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // userHash must hold boxed ints under Syllabus, ID, Course and Level; a missing key
            // unboxes null and throws before anything has been appended.
            int iSyllabusID = (int)userHash["Syllabus"];
            int iSerfUserID = (int)userHash["ID"];
            int iCourseID = (int)userHash["Course"];
            int iLevel = (int)userHash["Level"];
            string ResponseBody = "";

            // The group div opened here stays open across all panels and is closed only after the
            // last one; its id is the one the script at the end passes to the widget constructor.
            ResponseBody = "\r" +
                            "     <div id=\"CollapsiblePanelGroupAnnouncements\" class=\"CollapsiblePanelGroup\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);

            // When this panel is skipped the remaining panels each move up one position, so
            // position 1 then means course information.
            if (!bExcludeInstructorPanel)
            {
                ResponseBody = "          <div class=\"CollapsiblePanel\" id=\"panelAnnouncements\">" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                // This tab gets the CollapsiblePanelTabFirst class; the other tabs use
                // CollapsiblePanelTab even when this panel is left out, and differ from each other
                // only in background colour, icon and label.
                ResponseBody = "              <div class=\"CollapsiblePanelTabFirst\" tabindex=\"0\"";
                ResponseBody += " style=\"color: #ffffff; background: #333333 url(" + c.sSerfWebDirectoryURL + "expandOUT.gif) no-repeat right bottom;\"";
                ResponseBody += "><div class=\"PortletTabImage\"><img src=\"" +
                                c.sSerfWebDirectoryURL + "icon_instructor_announcement.gif\" border=0 alt=\"Instructor Announcements\"></div><div class=\"PortletTabLabel\">INSTRUCTOR ANNOUNCEMENTS</div>" +
                                "\r";
                ResponseBody += "</div>" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                ResponseBody = "              <div class=\"CollapsiblePanelContent\">" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                // The panel body is appended between the content div's opening and closing
                // strings, so displayPortletAnnouncements must leave its own divs balanced or
                // every later panel nests wrongly.
                displayPortletAnnouncements(c.ANNOUNCEMENT_PANEL_GENERAL, iEditorWidth, bAnnouncementsWizard, userHash, responseBodyArrayList);
                ResponseBody = "                  </div> <!-- end Collapsible Panel Content -->" + "\r";
                ResponseBody += "               </div> <!-- end Collapsible Panel div -->" + "\r";
                responseBodyArrayList.Add(ResponseBody);
            }
            // Course information has no condition around it and is written in every call; it is
            // the second rendered panel, or the first when the instructor panel is excluded.
            ResponseBody = "          <div class=\"CollapsiblePanel\" id=\"panelCourseInfo\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\"";
            ResponseBody += " style=\"color: #ffffff; background: #686868 url(" + c.sSerfWebDirectoryURL + "expandOUT.gif) no-repeat right bottom;\"";
            ResponseBody += "><div class=\"PortletTabImage\"><img src=\"" +
                            c.sSerfWebDirectoryURL + "icon_course_info.gif\" border=0 alt=\"Course Information\"></div><div class=\"PortletTabLabel\">COURSE INFORMATION</div>" + "\r";
            ResponseBody += "</div>" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelContent\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // The same editor width and wizard flag are passed to every panel, so all panels in
            // one group share the same view mode for a given user and category rules.
            displayPortletAnnouncements(c.ANNOUNCEMENT_PANEL_COURSE_INFO, iEditorWidth, bAnnouncementsWizard, userHash, responseBodyArrayList);
            ResponseBody = "                  </div> <!-- end Collapsible Panel Content -->" + "\r";
            ResponseBody += "               </div> <!-- end Collapsible Panel div -->" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // Instructor information is the third rendered panel when the instructor panel is
            // present, otherwise the second.
            ResponseBody = "          <div class=\"CollapsiblePanel\" id=\"panelInstructorInfo\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\"";
            ResponseBody += " style=\"color: #ffffff; background: #918f8f url(" + c.sSerfWebDirectoryURL + "expandOUT.gif) no-repeat right bottom;\"";
            ResponseBody += "><div class=\"PortletTabImage\"><img src=\"" +
                            c.sSerfWebDirectoryURL + "icon_instructor_info.gif\" border=0 alt=\"Instructor Information\"></div><div class=\"PortletTabLabel\">INSTRUCTOR INFORMATION</div>" + "\r";
            ResponseBody += "</div>" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelContent\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            displayPortletAnnouncements(c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO, iEditorWidth, bAnnouncementsWizard, userHash, responseBodyArrayList);
            ResponseBody = "                  </div> <!-- end Collapsible Panel Content -->" + "\r";
            ResponseBody += "               </div> <!-- end Collapsible Panel div -->" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // The support panel is left out in wizard mode, so the copy checkboxes written in that
            // mode appear only for the course-scoped categories.
            if (!bAnnouncementsWizard)
            {
                ResponseBody = "          <div class=\"CollapsiblePanel\" id=\"panelSupport\">" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                ResponseBody = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\"";
                ResponseBody += " style=\"color: #ffffff; background: #499ac7 url(" + c.sSerfWebDirectoryURL + "expandOUT.gif) no-repeat right bottom;\"";
                ResponseBody += "><div class=\"PortletTabImage\"><img src=\"" +
                                c.sSerfWebDirectoryURL + "icon_support.gif\" border=0 alt=\"Technical Support\"></div><div class=\"PortletTabLabel\">TECHNICAL SUPPORT</div>" + "\r";
                ResponseBody += "</div>" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                ResponseBody = "              <div class=\"CollapsiblePanelContent\">" + "\r";
                responseBodyArrayList.Add(ResponseBody);
                displayPortletAnnouncements(c.ANNOUNCEMENT_PANEL_SUPPORT, iEditorWidth, bAnnouncementsWizard, userHash, responseBodyArrayList);
                ResponseBody = "                  </div> <!-- end Collapsible Panel Content -->" + "\r";
                ResponseBody += "               </div> <!-- end Collapsible Panel div -->" + "\r";
                responseBodyArrayList.Add(ResponseBody);
            }

            // Closes the group div opened at the top; everything after this is the script that
            // turns the markup into a widget.
            ResponseBody = "        </div>  <!-- end Collapsible Panel Group div -->" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            
            // A first position below 1, such as 0 or -1, is raised to 1, so the first openPanel
            // call below always receives an index of 0 or more; positions 2 and 3 use -1 to mean
            // no panel.
            if (iAnnouncementPanelToOpen1 < 1)
                iAnnouncementPanelToOpen1 = 1;

            ResponseBody = "<script type=\"text/javascript\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // contentIsOpen false starts every panel closed; the openPanel calls written next open
            // the chosen ones by zero-based index, which is why each 1-based position has 1
            // subtracted.
            ResponseBody = "var cpgAnnouncements = new Spry.Widget.CollapsiblePanelGroup(\"CollapsiblePanelGroupAnnouncements\", { contentIsOpen: false });" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // In wizard mode the requested positions are ignored and indexes 2, 1 and 0 are
            // opened, which are the three panels rendered in wizard mode when the instructor panel
            // is included.
            if (bAnnouncementsWizard)
            {
                ResponseBody = "var OnLoad = cpgAnnouncements.openPanel(" + 2 + ");";
                ResponseBody += "cpgAnnouncements.openPanel(" + 1 + ");";
                ResponseBody += "cpgAnnouncements.openPanel(" + 0 + ");";
            }
            else
            {
                // Worked example: positions (2, 3, -1) with the instructor panel present produce
                // openPanel(1) and openPanel(2), opening course information and instructor
                // information; a -1 in the second or third slot writes no call at all.
                ResponseBody = "var OnLoad = cpgAnnouncements.openPanel(" + (iAnnouncementPanelToOpen1 - 1) + ");";
                if (iAnnouncementPanelToOpen2 != -1)
                    ResponseBody += "cpgAnnouncements.openPanel(" + (iAnnouncementPanelToOpen2 - 1) + ");";
                if (iAnnouncementPanelToOpen3 != -1)
                    ResponseBody += "cpgAnnouncements.openPanel(" + (iAnnouncementPanelToOpen3 - 1) + ");";
            }
            // All openPanel calls share one script line; the line break is added only after the
            // last of them.
            ResponseBody += "\r";
            ResponseBody += "window.onload = function() {eval(OnLoad);};" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "</script>" + "\r";
            responseBodyArrayList.Add(ResponseBody);
        }

        /// <summary>
        /// Writes a one-panel group holding only the instructor announcements panel, in normal
        /// (non-wizard) mode, opened on load. It uses its own group id and script variable,
        /// CollapsiblePanelGroupAnnouncementPanelOnly and cpgAnnouncementsPanelOnly, so its widget
        /// is separate from the group PortletAnnouncements writes.
        /// </summary>
        public void PortletAnnouncementPanelOnly(int iEditorWidth, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iSyllabusID = (int)userHash["Syllabus"];
            int iSerfUserID = (int)userHash["ID"];
            int iCourseID = (int)userHash["Course"];
            int iLevel = (int)userHash["Level"];
            string ResponseBody = "";

            ResponseBody = "\r" +
                            "     <div id=\"CollapsiblePanelGroupAnnouncementPanelOnly\" class=\"CollapsiblePanelGroup\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "          <div class=\"CollapsiblePanel\" id=\"panelAnnouncements\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelTabFirst\" tabindex=\"0\"";
            // Apart from the tab colour this tab matches the instructor tab in
            // PortletAnnouncements.
            ResponseBody += " style=\"color: #ffffff; background: #5a9196 url(" + c.sSerfWebDirectoryURL + "expandOUT.gif) no-repeat right bottom;\"";
            ResponseBody += "><div class=\"PortletTabImage\"><img src=\"" +
                            c.sSerfWebDirectoryURL + "icon_instructor_announcement.gif\" border=0 alt=\"Instructor Announcements\"></div><div class=\"PortletTabLabel\">INSTRUCTOR ANNOUNCEMENTS</div>" +
                            "\r";
        

		    ResponseBody += "</div>" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "              <div class=\"CollapsiblePanelContent\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            // false for the wizard flag means users in the edit view get insert, edit and delete
            // links here, never copy checkboxes.
            displayPortletAnnouncements(c.ANNOUNCEMENT_PANEL_GENERAL, iEditorWidth, false, userHash, responseBodyArrayList);
            ResponseBody = "                  </div> <!-- end Collapsible Panel Content -->" + "\r";
            ResponseBody += "               </div> <!-- end Collapsible Panel div -->" + "\r";
            responseBodyArrayList.Add(ResponseBody);



            ResponseBody = "        </div>  <!-- end Collapsible Panel Group div -->" + "\r";
            responseBodyArrayList.Add(ResponseBody);

            // Fixed to 1, so the generated call is openPanel(0), the only panel in this group.
            int iAnnouncementPanelToOpen1 = 1;
            ResponseBody = "<script type=\"text/javascript\">" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "var cpgAnnouncementsPanelOnly = new Spry.Widget.CollapsiblePanelGroup(\"CollapsiblePanelGroupAnnouncementPanelOnly\", { contentIsOpen: false });" + "\r";
            responseBodyArrayList.Add(ResponseBody);

            ResponseBody = "var OnLoad = cpgAnnouncementsPanelOnly.openPanel(" + (iAnnouncementPanelToOpen1 - 1) + ");";

	        ResponseBody += "\r";
            ResponseBody += "window.onload = function() {eval(OnLoad);};" + "\r";
            responseBodyArrayList.Add(ResponseBody);
            ResponseBody = "</script>" + "\r";
            responseBodyArrayList.Add(ResponseBody);
        }

        /// <summary>
        /// Appends the body of one panel. It builds the query for category iPanelType, decides
        /// whether the viewer gets the edit view, buffers the rows, then writes one
        /// AnnouncementWrapper block per listed announcement or a placeholder when none is listed.
        /// bShowInnerEditLink false means the edit view: every fetched row is listed with
        /// insert/edit/delete links (or a copy checkbox in wizard mode) and notes on when it
        /// appears. true means the read-only view: only rows whose start/stop window contains the
        /// current time are shown, without links.
        /// </summary>
        public void displayPortletAnnouncements(int iPanelType, int iEditorWidth, bool bAnnouncementsWizard, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext context = (HttpContext)userHash["HttpContext"];
            string userCommand = (string)userHash["Command"];
            string responseBody = "";

            ArrayList AnnouncementIDArrayList = new ArrayList();
            ArrayList AnnouncementCategoryArrayList = new ArrayList();
            ArrayList AnnouncementVisibilityArrayList = new ArrayList();
            ArrayList AnnouncementCourseIDArrayList = new ArrayList();
            ArrayList AnnouncementSyllabusIDArrayList = new ArrayList();
            ArrayList AnnouncementStartDateArrayList = new ArrayList();
            ArrayList AnnouncementStopDateArrayList = new ArrayList();
            ArrayList AnnouncementMessageArrayList = new ArrayList();
            int iCourseID = (int)userHash["Course"];
            int iSyllabusID = (int)userHash["Syllabus"];
            string sNoVirtualRoomAnnouncements = "";
            if (userHash.ContainsKey("NoVirtualRoomAnnouncements")) // this setting is to true to turn off virtual room announcements share for portlets: first portlet is this room, other portlets are virtual room
                sNoVirtualRoomAnnouncements = (string)userHash["NoVirtualRoomAnnouncements"];
            bool bNoVirtualRoomAnnouncements = false;
            // Only the word yes in any letter case turns the setting on; a missing key leaves the
            // empty string and the setting off, so the room-wide queries below stay possible.
            if (sNoVirtualRoomAnnouncements.ToLower().Equals("yes"))
                bNoVirtualRoomAnnouncements = true;
            int iRoomID = 0; // start by assuming that this is not a virtual course

            // The current course's RoomID decides the query scope: 0 limits the course-scoped
            // categories to this course and syllabus, any other value widens them to every course
            // sharing that room. A null scalar, as when no course row is found, leaves iRoomID at
            // 0.
            string sql = "select RoomID from Courses where CourseID = " + iCourseID;
            Object resultObject = SubmitSqlExecuteScalar(sql, userHash);
            if (resultObject != null)
            {
                iRoomID = (int)resultObject;
            }

            int iAnnouncementCount = 0;
            int iAnnouncementID = 0;
            int iCategory = -1;
            int iVisibility = -1;
            int iCourseID2 = -1;
            int iSyllabusID2 = -1;
            string startDate = "";
            string stopDate = "";
            string Message = "";
            string Message2 = "";
            string Url = "";

            // iSerfUserType and iSerfUserID are read once and used both for the view choice and,
            // in the general panel, for the instructor and team-teacher checks.
            int iSerfUserType = (int)userHash["Type"];
            int iSerfUserID = (int)userHash["ID"];

            // Starts in the read-only view; each branch below switches to the edit view (false)
            // for users whose type or course role allows it.
            bool bShowInnerEditLink = true;
            SqlDataReader reader = null;
            
            // The general, instructor-information and course-information categories share one
            // query shape. With NoVirtualRoomAnnouncements set or RoomID 0 they match CourseID and
            // SyllabusID exactly; otherwise CourseID and SyllabusID are each tested separately
            // against the set of courses in the room. Rows come newest start date first.
            if (iPanelType == c.ANNOUNCEMENT_PANEL_GENERAL)
            {
                // This branch and the RoomID 0 branch build the same single-course,
                // single-syllabus query.
                if (bNoVirtualRoomAnnouncements)
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_GENERAL + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else if (iRoomID == 0) // then just get announcements from the syllabus in the specific course number because this is not a virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_GENERAL + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else // we are in a virtual room and want all announcements from the syllabus from any course in the virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_GENERAL + " and CourseID in (select CourseID from Courses where RoomID = " + iRoomID +
                              ") and SyllabusID in (select SyllabusID from Courses where RoomID = " + iRoomID + ") order by StartDate DESC";

                // Types below 3 get the edit view here. For other types the team-teacher check and
                // the instructor check can each switch to it, and both lookups run even when the
                // first one has already succeeded.
                if (iSerfUserType < 3)
                    bShowInnerEditLink = false;
                else
                {
                    //check if this user is a teacher in this course
                    if (IsUserTeamTeacherInCourse(iCourseID, iSerfUserID, userHash,responseBodyArrayList))
                    {
                        bShowInnerEditLink = false; //they do get the editor links
                    }

                    // if the user is the instructor they get the editor links
                    int iInstructorID = GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList);
                    if (iSerfUserID == iInstructorID)
                        bShowInnerEditLink = false;
                }
            }
            else if (iPanelType == c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO)
            {
                // For instructor and course information the cut-off is type 3 or below, one type
                // wider than the general, support and global panels. Unlike the general panel,
                // these two grant nothing by instructor or team-teacher role.
                if (iSerfUserType <= 3)
                    bShowInnerEditLink = false;

                if (bNoVirtualRoomAnnouncements)
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else if (iRoomID == 0) // then just get announcements from the syllabus in the specific course number because this is not a virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else	// we are in a virtual room and want all announcements from the syllabus from any course in the virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO + " and CourseID in (select CourseID from Courses where RoomID = " + iRoomID +
                                 ") and SyllabusID in (select SyllabusID from Courses where RoomID = " + iRoomID + ") order by StartDate DESC";
            }
            else if (iPanelType == c.ANNOUNCEMENT_PANEL_COURSE_INFO)
            {
                if (iSerfUserType <= 3)
                    bShowInnerEditLink = false;

                if (bNoVirtualRoomAnnouncements)
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_COURSE_INFO + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else if (iRoomID == 0) // then just get announcements from the syllabus in the specific course number because this is not a virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_COURSE_INFO + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by StartDate DESC";
                else // we are in a virtual room and want all announcements from the syllabus from any course in the virtual course
                    sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_COURSE_INFO + " and CourseID in (select CourseID from Courses where RoomID = " + iRoomID +
                        ") and SyllabusID in (select SyllabusID from Courses where RoomID = " + iRoomID + ") order by StartDate DESC";
            }
			else if (iPanelType == c.ANNOUNCEMENT_PANEL_SUPPORT)
			{
				// Support and global announcements ignore course, syllabus and room: every row of
				// the category is fetched.
				if (iSerfUserType < 3)
					bShowInnerEditLink = false;

				sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_SUPPORT + " order by StartDate DESC";
			}
			else if (iPanelType == c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN)
			{
				if (iSerfUserType < 3)
					bShowInnerEditLink = false;

				sql = "Select * from Announcements where category = " + c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN + " order by StartDate DESC";
			}

            // If SubmitSqlExecuteReader returns null no rows are buffered, the count stays 0, and
            // the panel falls through to the placeholder text.
            reader = SubmitSqlExecuteReader(sql, true, userHash);
            if (reader != null)
            {
                // Each row is split across eight parallel lists at the same index; the rendering
                // loop reads them by one shared index, so they must stay the same length.
                while (reader.Read())
                {
                    iAnnouncementID = (int)reader["AnnouncementID"];
                    AnnouncementIDArrayList.Add(iAnnouncementID);
                    iCategory = (int)reader["Category"];
                    AnnouncementCategoryArrayList.Add(iCategory);
                    iVisibility = (int)reader["Visibility"];
                    AnnouncementVisibilityArrayList.Add(iVisibility);
                    iCourseID2 = (int)reader["CourseID"];
                    AnnouncementCourseIDArrayList.Add(iCourseID2);
                    iSyllabusID2 = (int)reader["SyllabusID"];
                    AnnouncementSyllabusIDArrayList.Add(iSyllabusID2);
                    // Start and stop are stored as strings of milliseconds and are parsed with
                    // Convert.ToInt64 only in the loop below, so a value that is not a whole
                    // number throws there and stops the whole panel.
                    startDate = (string)reader["StartDate"];
                    AnnouncementStartDateArrayList.Add(startDate);
                    stopDate = (string)reader["StopDate"];
                    AnnouncementStopDateArrayList.Add(stopDate);

                    Message = (string)reader["Message"];
                    if (Message != null) Message = Message.Trim();
                    else Message = "";

                    // The String Builder is replacing codes such as [br] with html in memory
                    // when the announcement is saved to the database, we still save the [br] and other special codes so that editing works correctly
                    // when editing, we place [br] codes in the textarea, and convert to html hex.
                    // But when we display the announcement, we need to put back the (invisible for users) [br] and other special codes

                    Message = ConvertHtmlHexCodesToChars(Message, false);

                    AnnouncementMessageArrayList.Add(Message);
                }

                // The reader is closed before any output is written, so the rendering loop below
                // works from the lists alone.
                reader.Close();

            }

            // The current time and every start and stop time pass through the same
            // AdjustDateTimeAccordingToTimeZone call, so the window comparisons are made on one
            // common scale.
            JavaDate nowJavaDate = new JavaDate();
            long nowMSecs = nowJavaDate.getTime();
            long nowMSecsAdjustedForTimeZone = AdjustDateTimeAccordingToTimeZone(nowMSecs, userHash, responseBodyArrayList);

            for (int i = 0; i < AnnouncementIDArrayList.Count; i++)
            {
                iAnnouncementID = (int)AnnouncementIDArrayList[i];
                iCategory = (int)AnnouncementCategoryArrayList[i];
                iVisibility = (int)AnnouncementVisibilityArrayList[i];
                // This overwrites the method's own iCourseID and iSyllabusID with the row's
                // values; nothing after the loop reads them.
                iCourseID = (int)AnnouncementCourseIDArrayList[i];
                iSyllabusID = (int)AnnouncementSyllabusIDArrayList[i];
                startDate = (string)AnnouncementStartDateArrayList[i];
                long milliSecsStart = Convert.ToInt64(startDate);
                JavaDate startJavaDate = new JavaDate(milliSecsStart);
                stopDate = (string)AnnouncementStopDateArrayList[i];
                long milliSecsStop = Convert.ToInt64(stopDate);
                JavaDate stopJavaDate = new JavaDate(milliSecsStop);
                Message = (string)AnnouncementMessageArrayList[i];

                long milliSecsStartAdjustedForTimeZone = AdjustDateTimeAccordingToTimeZone(milliSecsStart, userHash, responseBodyArrayList);
                long milliSecsStopAdjustedForTimeZone = AdjustDateTimeAccordingToTimeZone(milliSecsStop, userHash, responseBodyArrayList);
                // bAnnouncementInPast is set when the current time is still before the start,
                // bAnnouncementInFuture when it is already after the stop; a time equal to start
                // or stop counts as inside the window. With adjusted start 1000 and stop 5000, now
                // 500 sets the first flag, 3000 sets neither, and 6000 sets the second.
                bool bAnnouncementInPast = false;
                bool bAnnouncementInFuture = false;
                if (nowMSecsAdjustedForTimeZone < milliSecsStartAdjustedForTimeZone)
                    bAnnouncementInPast = true;
                if (nowMSecsAdjustedForTimeZone > milliSecsStopAdjustedForTimeZone)
                    bAnnouncementInFuture = true;

                // Continuing the example, now 6000 makes a read-only viewer skip the row, while a
                // user in the edit view still gets it, followed by the Stopped appearing note.
                if ((!bShowInnerEditLink) || ((!bAnnouncementInPast) && (!bAnnouncementInFuture))) // announcements in past and future are only listed to be edited
                {
                    // Counts only blocks actually written, so the placeholders below appear both
                    // when the query found nothing and when every row fell outside its window for
                    // a read-only viewer.
                    iAnnouncementCount++;
                    responseBody = "   <div class=\"AnnouncementWrapper\">" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    if (!bShowInnerEditLink)	// now the items are either sent or stop in the future, or they are edit, insert delete announcements
                    {
						// Links are withheld only for a row of the global admin category shown in
						// the general panel; any other category, or any other panel, gets them.
						if ((iCategory != c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN) || iPanelType != c.ANNOUNCEMENT_PANEL_GENERAL)
						{
							responseBody = "      <div class=\"insert-edit-delete\">" + "\r";
							responseBodyArrayList.Add(responseBody);

							// In wizard mode each announcement gets a checkbox named cbn. plus its
							// ID with the value Yes, which runAnnouncementsWizard reads back from
							// the posted request.
							if (bAnnouncementsWizard)
							{
								string urlValue = "cbn." + iAnnouncementID;
								AppendHtmlCheckbox(urlValue, "Yes", true, "Copy?", false, responseBodyArrayList);
							}
							else
							{
								responseBody = "         <ul>" + "\r";
								responseBodyArrayList.Add(responseBody);

								// The insert link carries the editor width and this panel's type,
								// which displayInsertAnnouncementForm splits at its two dots; the
								// type becomes the new announcement's category, so it lands in the
								// panel it was inserted from.
								Url = c.sMyIPAddress + "/Default.aspx?InsertAnnouncement." + iEditorWidth + "." + iPanelType;
								responseBody = "            <li><a href=\"" + ReplaceSpaceWithPercentTwenty(Url) + "\" target=\"_parent\">Insert</a></li>" + "\r";
								responseBodyArrayList.Add(responseBody);

								// The edit link carries the width and the announcement ID in the
								// same dotted form, parsed by displayEditAnnouncementForm.
								Url = c.sMyIPAddress + "/Default.aspx?EditAnnouncement." + iEditorWidth + "." + iAnnouncementID;
								responseBody = "            <li><a href=\"" + ReplaceSpaceWithPercentTwenty(Url) + "\" target=\"_parent\">Edit</a></li>" + "\r";
								responseBodyArrayList.Add(responseBody);

								// The delete command has no dot between its name and the ID,
								// because deleteAnnouncement takes the ID as everything after the
								// first 18 characters.
								Url = c.sMyIPAddress + "/Default.aspx?DeleteAnnouncement" + iAnnouncementID;
								responseBody = "            <li><a href=\"" + ReplaceSpaceWithPercentTwenty(Url) + "\" target=\"_parent\" onclick=\"return confirm('Are you sure you want to delete?')\">Delete</a></li>" + "\r";
								responseBodyArrayList.Add(responseBody);

								// Only the general panel offers the Messaging link.
								if (iPanelType == c.ANNOUNCEMENT_PANEL_GENERAL)
								{
									Url = c.sMyIPAddress + "/Default.aspx?AutomaticNotifications";
									responseBody = "            <li><a href=\"" + ReplaceSpaceWithPercentTwenty(Url) + "\" target=\"_parent\" >Messaging</a></li>" + "\r";
									responseBodyArrayList.Add(responseBody);
								}

								responseBody = "         </ul>" + "\r";
								responseBodyArrayList.Add(responseBody);
							}
							responseBody = "      </div>" + "\r";
							responseBodyArrayList.Add(responseBody);
						}
                    }

                    Message2 = Message;
                    // Special codes are replaced in the copy Message2, which is written into the
                    // text div as HTML.
                    Message2 = ReplaceSerfSpecialCodesInText(Message2, userHash, responseBodyArrayList);
                    responseBody = "      <div class=\"AnnouncementText\">" + "\r";
                    responseBody += "         " + Message2 + "\r";
                    responseBody += "      </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);
                    responseBody = "      <div class=\"AnnouncementDisplayDates\">";
                    // The date line passes the stored millisecond values to SerfDateString, not
                    // the time-zone adjusted values used for the window test above.
                    responseBody += SerfDateString(true, userHash, startJavaDate.getTime(), false, true, true, false, false);
                    responseBody += " to ";
                    responseBody += SerfDateString(true, userHash, stopJavaDate.getTime(), false, true, true, false, false);
                    // These notes can only appear in the edit view, because a read-only viewer
                    // never reaches this point with either flag set.
                    if (bAnnouncementInPast)
                    {
                        responseBody += "<br />Does not appear until ";
                        responseBody += SerfDateString(true, userHash, startJavaDate.getTime(), false, true, true, false, false);
                    }
                    if (bAnnouncementInFuture)
                    {
                        responseBody += "<br />Stopped appearing on ";
                        responseBody += SerfDateString(true, userHash, stopJavaDate.getTime(), false, true, true, false, false);
                    }
                    responseBody += "</div>" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    responseBody = "   </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);
                }
            }

            // The two blocks below are mutually exclusive on bShowInnerEditLink: the edit view
            // gets a panel-specific empty message plus an insert link, and the read-only view gets
            // a differently worded message with no link.
            if (iAnnouncementCount == 0)			// no announcements or no announcements for this user in this date range
            {
                if (!bShowInnerEditLink)
                {
                    responseBody = "   <div class=\"AnnouncementWrapper\">" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    responseBody = "      <div class=\"AnnouncementText\">" + "\r";
                    responseBodyArrayList.Add(responseBody);
                    if (iPanelType == c.ANNOUNCEMENT_PANEL_GENERAL)
                        responseBody = "          <br />There are no instructor announcements at this time." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO)
                        responseBody = "          <br />There is no instructor information at this time." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_COURSE_INFO)
                        responseBody = "          <br />There is no course information at this time." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_SUPPORT)
                        responseBody = "          <br />There are no support announcements at this time." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN)
                        responseBody = "          <br />There are no system announcements at this time." + "<br /><br />" + "\r";

                    responseBodyArrayList.Add(responseBody);

                    // This insert link takes the same form as the per-announcement Insert link, so
                    // an empty panel can still start its first announcement.
                    Url = c.sMyIPAddress + "/Default.aspx?InsertAnnouncement." + iEditorWidth + "." + iPanelType;
                    responseBody = "         Click <a href=\"" + Url + "\" target=\"_parent\">insert</a> to create a new announcement." + "<br /><br />";
                    responseBodyArrayList.Add(responseBody);
                    responseBody = "      </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    responseBody = "   </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);
                }
            }
            if (iAnnouncementCount == 0) // either no announcements or no announcements for this user
            {
                if (bShowInnerEditLink)
                {
                    responseBody = "   <div class=\"AnnouncementWrapper\">" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    responseBody = "      <div class=\"AnnouncementText\">" + "\r";
                    responseBodyArrayList.Add(responseBody);
                    if (iPanelType == c.ANNOUNCEMENT_PANEL_GENERAL)
                        responseBody = "          <br />Currently, there are no announcements in this course." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_INSTRUCTOR_INFO)
                        responseBody = "          <br />Currently, there are no instructor information announcements in this course." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_COURSE_INFO)
                        responseBody = "          <br />Currently, there are no course information announcements in this course." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_SUPPORT)
                        responseBody = "          <br />Currently, there are no support information announcements in this course." + "<br /><br />" + "\r";
                    else if (iPanelType == c.ANNOUNCEMENT_PANEL_GLOBAL_FROM_ADMIN)
                        responseBody = "          <br />Currently, there are no global general announcements in this course." + "<br /><br />" + "\r";
                    responseBodyArrayList.Add(responseBody);
                    responseBody = "      </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);

                    responseBody = "   </div>" + "\r";
                    responseBodyArrayList.Add(responseBody);
                }
            }

            AnnouncementIDArrayList.Clear();
            AnnouncementCategoryArrayList.Clear();
            AnnouncementVisibilityArrayList.Clear();
            AnnouncementCourseIDArrayList.Clear();
            AnnouncementSyllabusIDArrayList.Clear();
            AnnouncementStartDateArrayList.Clear();
            AnnouncementStopDateArrayList.Clear();
            AnnouncementMessageArrayList.Clear();

        }


        /// <summary>
        /// Writes an empty announcement form that posts to insertAnnouncement. The command must
        /// have the form name.width.category: for InsertAnnouncement.600.1 the first dot is at
        /// index 18 and the second at 22, so editorWidth is 600 and the category 1. A command with
        /// fewer than two dots gives Substring a negative length and throws.
        /// </summary>
        public void displayInsertAnnouncementForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string userCommand = (string)userHash["Command"];
            int iFirstDotPos = userCommand.IndexOf(".");
            int iSecondDotPos = userCommand.IndexOf(".", iFirstDotPos + 1);
            string editorWidth = userCommand.Substring(iFirstDotPos + 1, iSecondDotPos - iFirstDotPos - 1);
            string theURLsAnnouncement = userCommand.Substring(iSecondDotPos + 1);

            // Both shifters stay 0 for time zone 0, so every hour and minute option then posts the
            // same value it shows.
            int hourValueShifter = 0;
            int minuteValueShifter = 0;
            int timeZoneNumber = (int)userHash["TimeZone"];
            TimeZone TimeZone = new TimeZone(timeZoneNumber);
            if (timeZoneNumber != 0)
            {
                hourValueShifter = TimeZone.getHourValueShifter();
                minuteValueShifter = TimeZone.getMinuteValueShifter();
            }

            // The editor include is written first because the instantiateSimpleTextEditor script
            // at the end depends on it.
            linkIncludesNeededForTextEditor(userHash, responseBodyArrayList);

            // The form posts to insertAnnouncement, which reads the controls by the names used
            // below.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?insertAnnouncement", responseBodyArrayList);
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string responseBody = "Start: " + "\r";
            responseBodyArrayList.Add(responseBody);
            // Years run from 2010 to one past the current year, with the current year selected: if
            // getYear plus 1900 gives year Y, endingYear is Y, and the loop's last option is Y
            // plus 1.
            BeginHtmlDropdownMenu("StartYear", 1, responseBodyArrayList);
            JavaDate nowDate = new JavaDate();
            int endingYear = nowDate.getYear() + 1900;
            int currentYear = 0;
            for (int year = 2010; year <= endingYear + 1; year++)
            {
                currentYear = year;
                bool bSelected = false;
                if (endingYear == year)
                    bSelected = true;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), bSelected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StartMonth", 1, responseBodyArrayList);

            // Month values are zero-based, 0 for January to 11 for December, and
            // doInsertAnnouncement passes them unchanged to the JavaDate constructor.
            AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StartDate", 1, responseBodyArrayList);

            // Each day option from 1 to 31 posts and shows the same number.
            for (int date = 1; date <= 31; date++)
            {
                currentYear = date;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StartHour", 1, responseBodyArrayList);

            // Each hour option shows the hour but posts the hour minus hourValueShifter: with a
            // shifter of 5, the option labelled 3 posts -2 and the one labelled 7 posts 2, so
            // posted values can fall outside 0 to 23.
            for (int hour = 0; hour <= 23; hour++)
            {
                int shiftedHourValue = hour - hourValueShifter;
                currentYear = shiftedHourValue;
                AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StartMinute", 1, responseBodyArrayList);

            // Minutes follow the same rule with minuteValueShifter: the label is the minute, the
            // posted value is the minute minus the shifter.
            for (int minute = 0; minute <= 59; minute++)
            {
                int shiftedMinuteValue = minute - minuteValueShifter;
                currentYear = shiftedMinuteValue;
                AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            // The stop controls repeat the start controls under Stop names; doInsertAnnouncement
            // reads both sets by these names.
            responseBody = "<br />Stop: " + "\r";
            responseBodyArrayList.Add(responseBody);
            BeginHtmlDropdownMenu("StopYear", 1, responseBodyArrayList);
            nowDate = new JavaDate();
            endingYear = nowDate.getYear() + 1900;
            currentYear = 0;
            for (int year = 2010; year <= endingYear + 1; year++)
            {
                currentYear = year;
                bool bSelected = false;
                if (endingYear == year)
                    bSelected = true;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), bSelected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StopMonth", 1, responseBodyArrayList);

            AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
            AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StopDate", 1, responseBodyArrayList);

            for (int date = 1; date <= 31; date++)
            {
                currentYear = date;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StopHour", 1, responseBodyArrayList);

            for (int hour = 0; hour <= 23; hour++)
            {
                int shiftedHourValue = hour - hourValueShifter;
                currentYear = shiftedHourValue;
                AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StopMinute", 1, responseBodyArrayList);

            for (int minute = 0; minute <= 59; minute++)
            {
                int shiftedMinuteValue = minute - minuteValueShifter;
                currentYear = shiftedMinuteValue;
                AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            responseBody = "<div class=\"yui-skin-sam\">" + "\r";
            responseBodyArrayList.Add(responseBody);
            // The textarea width comes from the command's editor width, and the textarea starts
            // empty.
            responseBody = "<br /><textarea name=\"Message\" id=\"Message\" cols=\"" + editorWidth + "\" rows=\"10\">" + "\r";
            responseBodyArrayList.Add(responseBody);
            responseBody = "</textarea>" + "\r";
            responseBodyArrayList.Add(responseBody);

            responseBody = "</div>" + "\r";
            responseBodyArrayList.Add(responseBody);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendPlainHtmlSubmitButton("Insert", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            // A credit line for the editor library, with a link to the license file served from
            // c.sMyIPAddress.
            string cr = "<div style=\"color:gray\">Note: Serf makes unmodified use of this <a href=\"http://www.tinymce.com\" target=\"_blank\">TinyMCE</a> text editor under its open source <a href=\"" +
                         c.sMyIPAddress + "/TinyMCE/license.txt\">LGPL license</a>." + "\r" + "TinyMCE&reg; is a registered trademark of Moxiecode AB.</div>";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, cr, false, responseBodyArrayList);

            // These fields carry Category from the command, and StartSecond and StopSecond as 0,
            // since the form has no seconds control; doInsertAnnouncement reads all three.
            AppendHtmlField(null, 3, "Category", theURLsAnnouncement, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "StartSecond", "0", 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "StopSecond", "0", 0, 0, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // The editor initialisation is written after the form, so it follows the Message
            // textarea it binds to; a non-numeric width in the command makes Convert.ToInt32 throw
            // here.
            instantiateSimpleTextEditor(Convert.ToInt32(editorWidth), "Message", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Reads the posted insert form by field name and passes the raw strings on; a field
        /// missing from the request arrives as null.
        /// </summary>
        public void insertAnnouncement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string txtStartYear = request["StartYear"];
			string txtStartMonth = request["StartMonth"];
			string txtStartDate = request["StartDate"];
			string txtStartHour = request["StartHour"];
			string txtStartMinute = request["StartMinute"];
			string txtStartSecond = request["StartSecond"];

			string txtStopYear = request["StopYear"];
			string txtStopMonth = request["StopMonth"];
			string txtStopDate = request["StopDate"];
			string txtStopHour = request["StopHour"];
			string txtStopMinute = request["StopMinute"];
			string txtStopSecond = request["StopSecond"];
			
			string myText = request["Message"];

            string txtAnnouncementID = request["AnnouncementID"]; // stays zero except with file upload

            string myCategory = request["Category"];

            doInsertAnnouncement(txtAnnouncementID, myCategory, txtStartYear, txtStartMonth, txtStartDate, txtStartHour, txtStartMinute, txtStartSecond,
                                 txtStopYear, txtStopMonth, txtStopDate, txtStopHour, txtStopMinute, txtStopSecond, myText,
                                 userHash, responseBodyArrayList);
        }// end method

        /// <summary>
        /// Validates the posted parts, builds the start and stop dates, and hands the write to
        /// insertDateIntoAnnouncements. The checks run in this order, and each failure writes a
        /// message and returns: category present, start year present, size limit.
        /// </summary>
        public void doInsertAnnouncement(string sAnnouncementID, string sCategory,
                                        string sStartYear, string sStartMonth, string sStartDate, string sStartHour, string sStartMinute, string sStartSecond,
                                        string sStopYear, string sStopMonth, string sStopDate, string sStopHour, string sStopMinute, string sStopSecond,
                                        string sText,
                                        Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string responseBody = "";

            if ((sCategory == null) || (sCategory.CompareTo("") == 0))
            {
                AppendHtmlHeading("Announcement Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The announcement was not inserted because no category was specified." + "<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return;
            }

            if (sStartYear == null || sStartYear.CompareTo("") == 0)
            {
                AppendHtmlHeading("Announcement Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The announcement was not inserted because no date was entered." + "<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return;
            }

            int iCourseID = (int)userHash["Course"];
            int iSyllabusID = (int)userHash["Syllabus"];
            // The limit counts characters: the trimmed lengths of every stored message for this
            // course and syllabus plus the new text's length. With a limit of 10000 and 9800
            // already stored, a 300-character text gives 10100 and is refused.
            long iBytesEnteredSoFar = getAnnouncementBytesEnteredSoFar(iCourseID.ToString(), iSyllabusID.ToString(), userHash, responseBodyArrayList);
            if ((iBytesEnteredSoFar + sText.Length) > c.iMaxAnnouncementBytesPerCourse)
            {
                responseBody = "The current announcement limit on this server is " + c.iMaxAnnouncementBytesPerCourse + " bytes.";
                AppendHtmlTotalFeedbackMessage("Announcement Limit Exceeded", "You have exceeded the maximum number of bytes allowed for announcements.",
                    "Please shorten this announcement or delete announcements you no longer need.", responseBody,
                    "If you think the limit should be increased, contact your Serf system administrator." +
                    "<br>Click your browser's Back button to continue editing.", userHash, responseBodyArrayList);
                return;
            }

            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text; of all the date parts, only the start year is checked for presence
            // above.
            int iStartYear = Convert.ToInt32(sStartYear);
            // The year goes in as years since 1900 and the month as the 0–11 dropdown value, so
            // 2010, the first year offered, becomes 110.
            int iStartYear1970 = iStartYear - 1900;
            int iStartMonth = Convert.ToInt32(sStartMonth);
            int iStartDate = Convert.ToInt32(sStartDate);
            int iStartHour = Convert.ToInt32(sStartHour);
            int iStartMinute = Convert.ToInt32(sStartMinute);
            int iStartSecond = Convert.ToInt32(sStartSecond);

            // The JavaDate built here is stored later as its getTime() millisecond value.
            JavaDate dateStartMilliseconds = new JavaDate(iStartYear1970, iStartMonth, iStartDate, iStartHour, iStartMinute, iStartSecond);

            int iStopYear = Convert.ToInt32(sStopYear);
            int iStopYear1970 = iStopYear - 1900;
            int iStopMonth = Convert.ToInt32(sStopMonth);
            int iStopDate = Convert.ToInt32(sStopDate);
            int iStopHour = Convert.ToInt32(sStopHour);
            int iStopMinute = Convert.ToInt32(sStopMinute);
            int iStopSecond = Convert.ToInt32(sStopSecond);

            JavaDate dateStopMilliseconds = new JavaDate(iStopYear1970, iStopMonth, iStopDate, iStopHour, iStopMinute, iStopSecond);

            insertDateIntoAnnouncements(sCategory, sText, dateStartMilliseconds, dateStopMilliseconds, userHash, responseBodyArrayList);

        }

        /// <summary>
        /// Stores one announcement for the current course and syllabus from already built dates and
        /// text, then emails eligible users and shows the home layout at the announcement's
        /// category; every failure path writes its own message and returns.
        /// </summary>
        public void insertDateIntoAnnouncements(string sCategory, string sText, JavaDate dateStartMilliseconds,
                                                JavaDate dateStopMilliseconds, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];
            int iSyllabusID = (int)userHash["Syllabus"];

            int iSerfUserID = (int)userHash["ID"];

            string responseBody = "";

            // VerifyHtmlInString returns null when the text passes and otherwise the error text,
            // which is shown to the user before returning without any database write.
            responseBody = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
            if (responseBody != null) // then it did not verify and we have the error message
            {
                AppendHtmlHeading("Announcement Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The announcement was not submitted because the text contains a syntax error.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, responseBody, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // A 0 from GetIdentityForColumnInTable is replaced with 1 before it is used as the new
            // ID.
            int iAnnouncementID = GetIdentityForColumnInTable("Announcements","AnnouncementID", userHash, responseBodyArrayList);
            if (iAnnouncementID == 0)
                iAnnouncementID = 1;

            int iResult = 0;

            // The insert names no columns, so the values must follow the table's column order: ID,
            // category, visibility (0 here), course, syllabus, start and stop milliseconds as
            // quoted strings, and the text after ConvertCriticalCharsToHtmlHexCodes.
            string sql = "insert into Announcements values (" +
                          iAnnouncementID + ", " +
                          SqlNumber(sCategory) + ", 0, " +
                          iCourseID + ", " +
                          iSyllabusID + ", '" +
                          dateStartMilliseconds.getTime() + "', '" +
                          dateStopMilliseconds.getTime() + "', '" +
                          ConvertCriticalCharsToHtmlHexCodes(sText) + "')";
            // A nonzero result is taken as success; 0 falls through to the failure message at the
            // end.
            iResult = SubmitSQLExecuteNonQuery(sql, userHash);

            // Notifications go out only when the posting user's send-announcements setting for
            // this course is 1.
            if (iResult != 0) // then we worked OK
            {
                // send out automatic instructor notifications, which can be modified by instructor/student individually
                if (GetAutomaticNotificationsSetting(c.AUTOMATIC_NOTIFICATIONS_SEND_ANNOUNCEMENTS, iSerfUserID, iCourseID, userHash) == 1)
                {
                    ArrayList nonDroppedStudentsArrayList = new ArrayList();
                    // A missing room leaves -1 here, and only a RoomID above 0 widens the
                    // recipient list to every course in the room.
                    int iRoomIDForVirtualCheck = -1;
                    sql = "select RoomID from Courses where CourseID = " + iCourseID;
                    Object resultObject = SubmitSqlExecuteScalar(sql, userHash);
                    if (resultObject != null)
                    {
                        iRoomIDForVirtualCheck = (int)resultObject;
                    }

                    // Recipients are users of type 5 on the roster of this course, or of any
                    // course in the room, ordered by last and first name.
                    if (iRoomIDForVirtualCheck > 0)
                        sql = "select UserID from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where RoomID = " + iRoomIDForVirtualCheck + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
                    else
                        sql = "select UserID from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + iCourseID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
                    SqlDataReader nonDroppedStudentReader = SubmitSqlExecuteReader(sql, true, userHash);
                    // Returning here skips both the emails and the home layout written below.
                    if (nonDroppedStudentReader == null) // something wrong with reader; just exit
                        return;
                    while (nonDroppedStudentReader.Read())
                    {
                        nonDroppedStudentsArrayList.Add((int)nonDroppedStudentReader["UserID"]);
                    }
                    nonDroppedStudentReader.Close();

                    // Open up an email server connection and get ready to send email to all live students (none droppped)
                    Email serfEmail = new Email();
                    // Each recipient also needs their own receive-announcements setting at 1. The
                    // subject names the course, and the body is a fixed lead-in line followed by
                    // the text decoded back from hex codes.
                    for (int i = 0; i < nonDroppedStudentsArrayList.Count; i++)
                    {
                        int iStudentID = (int)nonDroppedStudentsArrayList[i];

                        // see if student is not blocked from receiving notifications about new announcements (because they dropped the course or have changed preferences)
                        if (GetAutomaticNotificationsSetting(c.AUTOMATIC_NOTIFICATIONS_RECEIVE_ANNOUNCEMENTS, iStudentID, iCourseID, userHash) == 1)
                        {
                            string subject = "Automatic Notification from " + GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList);

                            string emailTextBody = "Your instructor has made the following announcement:" + "<p>" + ConvertHtmlHexCodesToChars(sText, false);

                            // A failed send is logged with the user, announcement and course IDs,
                            // and the loop goes on to the next recipient.
                            try
                            {
                                serfEmail.SendMessageToUser(subject, emailTextBody, iStudentID, iSerfUserID, userHash, responseBodyArrayList);
                            }
                            catch  // too many email problems for system to quit. So catch and log.
                            {
                                AppendToSerfMonitorTable("Problem sending automatic notification to user " + iStudentID +
                                    " for announcement " + iAnnouncementID + " in course " + iCourseID + ".");
                            }
                        }

                    } // so done with all students in the course
                    // end send email notifications
                } // finish if instructor has activated automatic email notifications when new announcements are made

				// Without a HomePageLayout key the empty string is passed to DisplayHtmlLayout.
				string HomePageLayout = "";
				if (userHash.ContainsKey("HomePageLayout"))
					HomePageLayout = (string)userHash["HomePageLayout"];
				// The category is passed to DisplayHtmlLayout as the announcement category to jump
				// to.
				int iAnnouncementCategoryToJumpTo = Convert.ToInt32(sCategory);
				Layouts Layouts = new Layouts();
				Layouts.DisplayHtmlLayout(HomePageLayout, 0, iAnnouncementCategoryToJumpTo, userHash, responseBodyArrayList);

                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // Reached only when the insert reported 0.
            AppendHtmlHeading("Announcement Not Inserted", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to insert the date failed.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            return;

        }


        /// <summary>
        /// Sums the trimmed character lengths of all stored messages, in every category, for one
        /// course and syllabus, measured in their stored hex-coded form; both IDs go through
        /// SqlNumber first. A null reader or no rows gives 0.
        /// </summary>
        public int getAnnouncementBytesEnteredSoFar(string sAnnouncementCourseID, string sAnnouncementSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iByteCount = 0;
            string myText = "";

            string sql = "select Message from Announcements where CourseID = " + SqlNumber(sAnnouncementCourseID) + " and SyllabusID = " + SqlNumber(sAnnouncementSyllabusID);
            SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    myText = (string)reader["Message"];
                    if (myText != null) myText = myText.Trim();
                    else myText = "";
                    iByteCount = iByteCount + myText.Length;
                }

                reader.Close();
            }

            return iByteCount;

        }

        /// <summary>
        /// Deletes the announcement named in the command after checking the user may edit
        /// announcements of its course, then shows the home layout at the deleted announcement's
        /// category.
        /// </summary>
        public void deleteAnnouncement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string myStartDateAsString = "";
            string userCommand = (string)userHash["Command"];
            // Worked example: the command DeleteAnnouncement57 gives Substring(18) = 57, since
            // DeleteAnnouncement is 18 characters long; SqlNumber turns anything that is not a
            // whole number into an empty string.
            string myAnnouncementID = SqlNumber(userCommand.Substring(18));
            // The course is read from the stored row with a parameterised lookup, so rights are
            // checked against the announcement's own course, not the user's current one.
            if (!mayEditAnnouncementsOfCourse(GetItemsSqlString("select CourseID from Announcements where AnnouncementID = @p0", myAnnouncementID), userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Announcement Not Deleted", "The announcement was not deleted because you do not teach its course.", "", "", "", userHash, responseBodyArrayList);
                return;
            }

            // A stored start that is not a whole number makes Convert.ToInt64 throw before the
            // delete runs.
            string sql = "select StartDate from Announcements where AnnouncementID = " + myAnnouncementID;
            Object resultObject = SubmitSqlExecuteScalar(sql, userHash);
            if (resultObject != null)
            {
                myStartDateAsString = (string)resultObject;
                myStartDateAsString = myStartDateAsString.Trim();
                long lngMyStartDateAsString = Convert.ToInt64(myStartDateAsString); // not used but useful process for debugging
            }

            int myCategory = 0;
            // The category is read before the delete because the row is gone afterwards; 0 is used
            // when no row is found.
            sql = "select Category from Announcements where AnnouncementID = " + myAnnouncementID;
            resultObject = SubmitSqlExecuteScalar(sql, userHash);
            if (resultObject != null)
            {
                myCategory = (int)resultObject;
            }

            sql = "delete from Announcements where AnnouncementID = " + myAnnouncementID;
            // A 0 result shows the failure message and skips the layout.
            int iResult = SubmitSQLExecuteNonQuery(sql, userHash);
            if (iResult == 0)
            {
                AppendHtmlHeading("Announcement Not Deleted", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to delete the announcement failed.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

			string HomePageLayout = "";
			if(userHash.ContainsKey("HomePageLayout"))
				HomePageLayout = (string)userHash["HomePageLayout"];
			int iAnnouncementCategoryToJumpTo = myCategory;
			Layouts Layouts = new Layouts();
			Layouts.DisplayHtmlLayout(HomePageLayout, 0, iAnnouncementCategoryToJumpTo, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            return;
        }

        /// <summary>
        /// Writes the edit form for one announcement, pre-selecting its stored start and stop parts
        /// and filling the textarea with its decoded text. The command has the form
        /// EditAnnouncement.width.id and is split at the first two dots: for
        /// EditAnnouncement.600.57 the width is 600 and the ID 57. The form posts to
        /// editAnnouncement and carries the row's category, visibility, course, syllabus and ID
        /// back in fields.
        /// </summary>
        public void displayEditAnnouncementForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string userCommand = (string)userHash["Command"];
            int iFirstDotPos = userCommand.IndexOf(".");
            int iSecondDotPos = userCommand.IndexOf(".", iFirstDotPos + 1);
            string sEditorWidth = userCommand.Substring(iFirstDotPos + 1, iSecondDotPos - iFirstDotPos - 1);
            string sAnnouncementIDForEdit = userCommand.Substring(iSecondDotPos + 1);

            int hourValueShifter = 0;
            int minuteValueShifter = 0;
            int timeZoneNumber = (int)userHash["TimeZone"];
            TimeZone TimeZone = new TimeZone(timeZoneNumber);
            if (timeZoneNumber != 0)
            {
                hourValueShifter = TimeZone.getHourValueShifter();
                minuteValueShifter = TimeZone.getMinuteValueShifter();
            }

            int myCategoryAsInt = 0;
            int myVisibilityAsInt = 0;
            int myCourseIDAsInt = 0;
            int mySyllabusIDAsInt = 0;
            long myStartDateAsLong = 0;
            long myStopDateAsLong = 0;
            string myStartDateAsString = "";
            string myStopDateAsString = "";
            string myText = "";

            // If no row matches, every value keeps its default: category 0, both dates at 0
            // milliseconds, empty text.
            string sql = "Select * from Announcements where AnnouncementID = " + SqlNumber(sAnnouncementIDForEdit);
            SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    myCategoryAsInt = (int)reader["Category"];
                    myVisibilityAsInt = (int)reader["Visibility"];
                    myCourseIDAsInt = (int)reader["CourseID"];
                    mySyllabusIDAsInt = (int)reader["SyllabusID"];

                    myStartDateAsString = (string)reader["StartDate"];
                    myStartDateAsLong = Convert.ToInt64(myStartDateAsString);

                    myStopDateAsString = (string)reader["StopDate"];
                    myStopDateAsLong = Convert.ToInt64(myStopDateAsString);

                    myText = (string)reader["Message"];
                    if (myText != null) myText = myText.Trim();
                    else myText = "";

                    myText = ConvertHtmlHexCodesToChars(myText, false);
                }

                reader.Close();
            } // finish if we got the announcement


            linkIncludesNeededForTextEditor(userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?editAnnouncement", responseBodyArrayList);
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string responseBody = "Start: " + "\r";
            responseBodyArrayList.Add(responseBody);
            BeginHtmlDropdownMenu("StartYear", 1, responseBodyArrayList);
            // The selected options come from the stored start milliseconds, split with JavaDate's
            // getters: year plus 1900, month 0–11, day, hour and minute. The seconds are read, but
            // no control shows them.
            JavaDate thisJavaDate = new JavaDate(myStartDateAsLong);
            int currentlyHighlightedYear = thisJavaDate.getYear() + 1900;
            int currentlyHighlightedMonth = thisJavaDate.getMonth();
            int currentlyHighlightedDate = thisJavaDate.getDate();
            int currentlyHighlightedHour = thisJavaDate.getHours();
            int currentlyHighlightedMinute = thisJavaDate.getMinutes();
            int currentlyHighlightedSecond = thisJavaDate.getSeconds();

            int currentYear = 0;
            // The year range matches the insert form, 2010 through one past the current year
            // (getYear plus 1901); a stored year outside that range leaves no year option marked
            // selected.
            for (int year = 2010; year <= new JavaDate().getYear() + 1901; year++)
            {
                currentYear = year;
                bool bSelected = false;
                if (currentlyHighlightedYear == year)
                    bSelected = true;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), bSelected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StartMonth", 1, responseBodyArrayList);
            // Each month option is marked selected when its zero-based value equals getMonth, so a
            // stored month value of 2 selects March.
            if (currentlyHighlightedMonth == 0) AppendHtmlDropdownMenu("0", "January", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 1) AppendHtmlDropdownMenu("1", "February", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 2) AppendHtmlDropdownMenu("2", "March", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 3) AppendHtmlDropdownMenu("3", "April", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 4) AppendHtmlDropdownMenu("4", "May", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 5) AppendHtmlDropdownMenu("5", "June", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 6) AppendHtmlDropdownMenu("6", "July", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 7) AppendHtmlDropdownMenu("7", "August", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 8) AppendHtmlDropdownMenu("8", "September", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 9) AppendHtmlDropdownMenu("9", "October", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 10) AppendHtmlDropdownMenu("10", "November", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 11) AppendHtmlDropdownMenu("11", "December", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StartDate", 1, responseBodyArrayList);

            // The stored day of the month selects the matching option among 1 to 31.
            for (int date = 1; date <= 31; date++)
            {
                currentYear = date;
                if (currentlyHighlightedDate == date)
                    AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StartHour", 1, responseBodyArrayList);

            for (int hour = 0; hour <= 23; hour++)
            {
                int shiftedHourValue = hour - hourValueShifter;
                currentYear = shiftedHourValue;
                // The stored hour is matched against the posted option value, not the label: with
                // a shifter of 2, a stored hour 7 selects the option whose value is 7 and whose
                // label is 9, the same pairing the insert form posts.
                if (currentlyHighlightedHour == currentYear)
                    AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StartMinute", 1, responseBodyArrayList);

            for (int minute = 0; minute <= 59; minute++)
            {
                int shiftedMinuteValue = minute - minuteValueShifter;
                currentYear = shiftedMinuteValue;
                // Minutes are matched the same way, through minuteValueShifter.
                if (currentlyHighlightedMinute == currentYear)
                    AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            responseBody = "<br />Stop: " + "\r";
            responseBodyArrayList.Add(responseBody);
            BeginHtmlDropdownMenu("StopYear", 1, responseBodyArrayList);
            // The stop controls repeat the start logic on the stored stop milliseconds.
            thisJavaDate = new JavaDate(myStopDateAsLong);
            currentlyHighlightedYear = thisJavaDate.getYear() + 1900;
            currentlyHighlightedMonth = thisJavaDate.getMonth();
            currentlyHighlightedDate = thisJavaDate.getDate();
            currentlyHighlightedHour = thisJavaDate.getHours();
            currentlyHighlightedMinute = thisJavaDate.getMinutes();
            currentlyHighlightedSecond = thisJavaDate.getSeconds();

            for (int year = 2010; year <= new JavaDate().getYear() + 1901; year++)
            {
                currentYear = year;
                bool bSelected = false;
                if (currentlyHighlightedYear == year)
                    bSelected = true;
                AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), bSelected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StopMonth", 1, responseBodyArrayList);
            if (currentlyHighlightedMonth == 0) AppendHtmlDropdownMenu("0", "January", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 1) AppendHtmlDropdownMenu("1", "February", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 2) AppendHtmlDropdownMenu("2", "March", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 3) AppendHtmlDropdownMenu("3", "April", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 4) AppendHtmlDropdownMenu("4", "May", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 5) AppendHtmlDropdownMenu("5", "June", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 6) AppendHtmlDropdownMenu("6", "July", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 7) AppendHtmlDropdownMenu("7", "August", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 8) AppendHtmlDropdownMenu("8", "September", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 9) AppendHtmlDropdownMenu("9", "October", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 10) AppendHtmlDropdownMenu("10", "November", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
            if (currentlyHighlightedMonth == 11) AppendHtmlDropdownMenu("11", "December", true, responseBodyArrayList);
            else AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            BeginHtmlDropdownMenu("StopDate", 1, responseBodyArrayList);

            for (int date = 1; date <= 31; date++)
            {
                currentYear = date;
                if (currentlyHighlightedDate == date)
                    AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), currentYear.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StopHour", 1, responseBodyArrayList);

            for (int hour = 0; hour <= 23; hour++)
            {
                int shiftedHourValue = hour - hourValueShifter;
                currentYear = shiftedHourValue;
                if (currentlyHighlightedHour == currentYear)
                    AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), hour.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("StopMinute", 1, responseBodyArrayList);

            for (int minute = 0; minute <= 59; minute++)
            {
                int shiftedMinuteValue = minute - minuteValueShifter;
                currentYear = shiftedMinuteValue;
                if (currentlyHighlightedMinute == currentYear)
                    AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), true, responseBodyArrayList);
                else AppendHtmlDropdownMenu(currentYear.ToString(), minute.ToString(), false, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            responseBody = "<div class=\"yui-skin-sam\">" + "\r";
            responseBodyArrayList.Add(responseBody);
            responseBody = "<br /><textarea name=\"Message\" id=\"Message\" cols=\"50\" rows=\"10\">" + "\r";
            responseBodyArrayList.Add(responseBody);
            // The decoded text is written between the textarea tags, so the editor opens with the
            // stored content.
            responseBody = myText;
            responseBodyArrayList.Add(responseBody);
            responseBody = "</textarea>" + "\r";
            responseBodyArrayList.Add(responseBody);

            responseBody = "</div>" + "\r";
            responseBodyArrayList.Add(responseBody);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendPlainHtmlSubmitButton("Insert", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            string cr = "<div style=\"color:gray\">Note: Serf makes unmodified use of this <a href=\"http://www.tinymce.com\" target=\"_blank\">TinyMCE</a> text editor under its open source <a href=\"" +
                         c.sMyIPAddress + "/TinyMCE/license.txt\">LGPL license</a>." + "\r" + "TinyMCE&reg; is a registered trademark of Moxiecode AB.</div>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, cr, false, responseBodyArrayList);

            // Visibility, course, syllabus and ID are posted back with the form, so
            // doEditAnnouncement writes them back unchanged unless the posted values differ. The
            // ID is the raw text from the command and goes through SqlNumber there.
            AppendHtmlField(null, 3, "Category", myCategoryAsInt.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "StartSecond", "0", 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "StopSecond", "0", 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "Visibility", myVisibilityAsInt.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "AnnouncementCourseID", myCourseIDAsInt.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "AnnouncementSyllabusID", mySyllabusIDAsInt.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "AnnouncementID", sAnnouncementIDForEdit, 0, 0, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            instantiateSimpleTextEditor(Convert.ToInt32(sEditorWidth), "Message", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Appends a TinyMCE init script bound only to the element whose id is sID. It enables the
        /// link and textcolor plugins, hides the menu and status bars, fixes the height at 300 and
        /// turns on browser spellcheck. The script relies on the include written by
        /// linkIncludesNeededForTextEditor earlier in the page.
        /// </summary>
        public void instantiateSimpleTextEditor(int iEditorWidth, string sID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
			string myJavascript = "<script type=\"text/javascript\">" + "\r" +
			"tinymce.init({" + "\r" +
			"    mode: \"exact\"," + "\r" +
			"    elements: \"" + sID + "\"," + "\r" +
			"    plugins: \"link, textcolor\"," + "\r" +
			"    menubar: false," + "\r" +
			"    statusbar : false," + "\r" +
			"    toolbar: \"bold italic | underline strikethrough | alignleft aligncenter alignright alignjustify | forecolor backcolor | bullist numlist | subscript superscript | fontselect | fontsizeselect | link | cut copy paste\"," + "\r" +
			"    autosave_ask_before_unload: false," + "\r" +
			"    max_height: 300," + "\r" +
			"    min_height: 300," + "\r" +
			"    height : 300," + "\r" +
			"    browser_spellcheck : true" + "\r" +
			"});" + "\r" +
			"</script>";

            responseBodyArrayList.Add(myJavascript);

        }
        /// <summary>
        /// Writes the script tag that loads tinymce.min.js from the TinyMCE folder under
        /// c.sSerfWebDirectoryURL; it must come before any instantiateSimpleTextEditor output.
        /// </summary>
        public void linkIncludesNeededForTextEditor(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string myJavaScript = "";
            myJavaScript = "<script src=\"" + c.sSerfWebDirectoryURL + "TinyMCE/tinymce.min.js\"></script>" + "\r";
            responseBodyArrayList.Add(myJavaScript);
        }

        /// <summary>
        /// Reads the posted edit form by field name, including the category, visibility, course,
        /// syllabus and ID sent back with it, and passes the raw strings to doEditAnnouncement.
        /// </summary>
        public void editAnnouncement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string txtStartYear = request["StartYear"];
            string txtStartMonth = request["StartMonth"];
            string txtStartDate = request["StartDate"];
            string txtStartHour = request["StartHour"];
            string txtStartMinute = request["StartMinute"];
            string txtStartSecond = request["StartSecond"];
            string txtStopYear = request["StopYear"];
            string txtStopMonth = request["StopMonth"];
            string txtStopDate = request["StopDate"];
            string txtStopHour = request["StopHour"];
            string txtStopMinute = request["StopMinute"];
            string txtStopSecond = request["StopSecond"];
            string myText = request["Message"];
            string myCategory = request["Category"];
            string myVisibility = request["Visibility"];
            string theCourseID = request["AnnouncementCourseID"];
            string theSyllabusID = request["AnnouncementSyllabusID"];
            string theAnnouncementID = request["AnnouncementID"];

            doEditAnnouncement(theAnnouncementID, myCategory, myVisibility, theCourseID, theSyllabusID,
                                 txtStartYear, txtStartMonth, txtStartDate, txtStartHour, txtStartMinute, txtStartSecond,
                                 txtStopYear, txtStopMonth, txtStopDate, txtStopHour, txtStopMinute, txtStopSecond,
                                 myText, userHash, responseBodyArrayList);

        }// end method

        /// <summary>
        /// Applies a posted edit in this order: parse the date parts, verify the HTML, check the
        /// size, normalise the IDs with SqlNumber, check rights, update the row, then optionally
        /// email users and show the home layout. The date parts are converted before any check, so
        /// a non-numeric part throws before the user sees a message, while a missing one becomes 0.
        /// </summary>
        public void doEditAnnouncement(string sAnnouncementID, string sCategory, string sVisibility, string sAnnouncementCourseID, string sAnnouncementSyllabusID,
                                      string sStartYear, string sStartMonth, string sStartDate, string sStartHour, string sStartMinute, string sStartSecond,
                                      string sStopYear, string sStopMonth, string sStopDate, string sStopHour, string sStopMinute, string sStopSecond,
                                      string sMessage, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iSerfUserID = (int)userHash["ID"];

            string feedbackMessage = "";

            int startYearValue = Convert.ToInt32(sStartYear);
            int stopYearValue = Convert.ToInt32(sStopYear);
            int startMonthValue = Convert.ToInt32(sStartMonth);
            int stopMonthValue = Convert.ToInt32(sStopMonth);
            int startDateValue = Convert.ToInt32(sStartDate);
            int stopDateValue = Convert.ToInt32(sStopDate);
            int startHourValue = Convert.ToInt32(sStartHour);
            int stopHourValue = Convert.ToInt32(sStopHour);
            int startMinuteValue = Convert.ToInt32(sStartMinute);
            int stopMinuteValue = Convert.ToInt32(sStopMinute);
            int startSecondValue = Convert.ToInt32(sStartSecond);
            int stopSecondValue = Convert.ToInt32(sStopSecond);
            // Years go in as the year minus 1900 and months as the posted 0–11 value, as on
            // insert, so an unchanged form rebuilds the stored times to the minute, with seconds
            // set to the posted 0.
            JavaDate startJavaDate = new JavaDate(startYearValue - 1900, startMonthValue, startDateValue, startHourValue, startMinuteValue, startSecondValue);
            JavaDate stopJavaDate = new JavaDate(stopYearValue - 1900, stopMonthValue, stopDateValue, stopHourValue, stopMinuteValue, stopSecondValue);

            // HTML verification runs after the dates are parsed but before any database work.
            string error = VerifyHtmlInString(sMessage, userHash, responseBodyArrayList);
            if (error != null) // then it did not verify and we have the error message
            {
                AppendHtmlHeading("Announcement Not Updated", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The announcement was not updated because the text contains a syntax error.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, error, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // The posted course and syllabus are used, not the current ones, so the limit is
            // checked for the course the announcement will belong to.
            long iBytesEnteredSoFar = getAnnouncementBytesEnteredSoFar(sAnnouncementCourseID, sAnnouncementSyllabusID, userHash, responseBodyArrayList);
            if ((iBytesEnteredSoFar + sMessage.Length) > c.iMaxAnnouncementBytesPerCourse)
            {
                feedbackMessage = "The current announcement limit on this server is " + c.iMaxAnnouncementBytesPerCourse + " bytes.";
                AppendHtmlTotalFeedbackMessage("Announcement Limit Exceeded", "You have exceeded the maximum number of bytes allowed for announcements.",
                    "Please shorten this announcement or delete announcements you no longer need.", feedbackMessage,
                    "If you think the limit should be increased, contact your Serf system administrator." +
                    "<br>Click your browser's Back button to continue editing.", userHash, responseBodyArrayList);
                return;
            }

            // After these calls each value is either a plain integer, possibly with a leading
            // minus, or an empty string, and that is what the SQL below concatenates.
            sAnnouncementID = SqlNumber(sAnnouncementID);
            sCategory = SqlNumber(sCategory);
            sVisibility = SqlNumber(sVisibility);
            sAnnouncementCourseID = SqlNumber(sAnnouncementCourseID);
            sAnnouncementSyllabusID = SqlNumber(sAnnouncementSyllabusID);
            // Both the announcement's stored course and the posted course must pass, so moving an
            // announcement to another course needs edit rights in both.
            if (!mayEditAnnouncementsOfCourse(GetItemsSqlString("select CourseID from Announcements where AnnouncementID = @p0", sAnnouncementID), userHash, responseBodyArrayList)
                || !mayEditAnnouncementsOfCourse(sAnnouncementCourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Announcement Not Updated", "The announcement was not updated because you do not teach its course.", "", "", "", userHash, responseBodyArrayList);
                return;
            }

            // sMessage now holds the hex-coded form; the email body below decodes it again with
            // ConvertHtmlHexCodesToChars.
            sMessage = ConvertCriticalCharsToHtmlHexCodes(sMessage);
            // Every column except the ID is rewritten, from the posted category, visibility,
            // course and syllabus and the freshly built dates.
            string sql = "update announcements set Category = " + sCategory + ", " +
                          "Visibility = " + sVisibility + ", CourseID = " +
                          sAnnouncementCourseID + ", SyllabusID = " + sAnnouncementSyllabusID +
                          ", StartDate = '" + startJavaDate.getTime() + "', " +
                          "StopDate = '" + stopJavaDate.getTime() + "', " +
                          "Message = '" + sMessage + "' where AnnouncementID = " + sAnnouncementID;

            int iResult = SubmitSQLExecuteNonQuery(sql, userHash);

            if (iResult != 0) // then we worked OK
            {
                // send out automatic instructor notifications, which can be modified by instructor/student individually
                if (GetAutomaticNotificationsSetting(c.AUTOMATIC_NOTIFICATIONS_SEND_ANNOUNCEMENTS, iSerfUserID, Convert.ToInt32(sAnnouncementCourseID), userHash) == 1)
                {
                    ArrayList nonDroppedStudentsArrayList = new ArrayList();
                    int iRoomIDForVirtualCheck = -1;
                    sql = "select RoomID from Courses where CourseID = " + sAnnouncementCourseID;
                    Object resultObject = SubmitSqlExecuteScalar(sql, userHash);
                    if (resultObject != null)
                    {
                        iRoomIDForVirtualCheck = (int)resultObject;
                    }

                    // The recipient query matches the one in insertDateIntoAnnouncements, keyed on
                    // the posted course.
                    if (iRoomIDForVirtualCheck > 0)
                        sql = "select UserID from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where RoomID = " + iRoomIDForVirtualCheck + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";
                    else
                        sql = "select UserID from Users where UserID in (select UserID from Rosters where RosterID IN (select RosterID from Courses where CourseID = " + sAnnouncementCourseID + ") and UserID IN (select UserID from Users where UserType = 5))order by LastName, FirstName";

                    SqlDataReader nonDroppedStudentReader = SubmitSqlExecuteReader(sql, true, userHash);
                    // As on insert, a null reader returns before the layout is written.
                    if (nonDroppedStudentReader == null) // something wrong with reader; just exit
                        return;
                    while (nonDroppedStudentReader.Read())
                    {
                        nonDroppedStudentsArrayList.Add((int)nonDroppedStudentReader["UserID"]);
                    }
                    nonDroppedStudentReader.Close();

                    // Open up an email server connection and get ready to send email to all live students (none droppped)
                    Email serfEmail = new Email();
                    for (int i = 0; i < nonDroppedStudentsArrayList.Count; i++)
                    {
                        int iStudentID = (int)nonDroppedStudentsArrayList[i];

                        // see if student is not blocked from receiving notifications about new announcements (because they dropped the course or have changed preferences)
                        if (GetAutomaticNotificationsSetting(c.AUTOMATIC_NOTIFICATIONS_RECEIVE_ANNOUNCEMENTS, iStudentID, Convert.ToInt32(sAnnouncementCourseID), userHash) == 1)
                        {
                            string subject = "Automatic Notification from " + GetFullNameOfCourse(Convert.ToInt32(sAnnouncementCourseID), userHash, responseBodyArrayList);

                            string emailTextBody = "Your instructor has made the following announcement:" + "<p>" + ConvertHtmlHexCodesToChars(sMessage, false);

                            try
                            {
                                serfEmail.SendMessageToUser(subject, emailTextBody, iStudentID, iSerfUserID, userHash, responseBodyArrayList);
                            }
                            catch  // too many email problems for system to quit. So catch and log.
                            {
                                AppendToSerfMonitorTable("Problem sending automatic notification to user " + iStudentID +
                                    " for announcement " + sAnnouncementID + " in course " + sAnnouncementCourseID + ".");
                            }
                        }

                    } // so done with all students in the course
                    // end send email notifications
                } // finish if instructor has activated automatic email notifications when new announcements are made

				string HomePageLayout = "";

				if(userHash.ContainsKey("HomePageLayout"))
					HomePageLayout = (string)userHash["HomePageLayout"];
			    
				// The category jumped to is the posted one, after SqlNumber.
				int iAnnouncementCategoryToJumpTo = Convert.ToInt32(sCategory);
				Layouts Layouts = new Layouts();
				Layouts.DisplayHtmlLayout(HomePageLayout, 0, iAnnouncementCategoryToJumpTo, userHash, responseBodyArrayList);

                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, false, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }
            // Reached when the update reports 0.
            AppendHtmlHeading("Announcement Not Modified", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to modify the announcement failed.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            return;
        }

        /// <summary>
        /// Copies the ticked announcements of the current course into the course named by the
        /// posted CourseID. Each copy gets a new ID and the target course's syllabus, and keeps the
        /// original category, visibility, dates and text. It pairs with the wizard view of the
        /// panels, whose checkboxes are named cbn. plus the announcement ID.
        /// </summary>
        public void runAnnouncementsWizard(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string sCourseID = request["CourseID"];

            // A missing or empty CourseID stops here; a non-empty value that is not a number makes
            // Convert.ToInt32 throw on the next step.
            if ((sCourseID == null) || (sCourseID.Length == 0))
            {
                AppendHtmlTotalFeedbackMessage("Announcements Not Copied", "The announcements were not copied because a required item",
                                                "on the announcements wizard form was left blank.", "Please press your browser's back button",
                                                "to correct this problem.", userHash, responseBodyArrayList);
                return;
            }

            int courseIDToWhichAnnouncementIsToBeCopied = Convert.ToInt32(sCourseID);
            // Rights are checked on the target course only; the source is the user's current
            // course from userHash.
            if (!mayEditAnnouncementsOfCourse(sCourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage("Announcements Not Copied", "The announcements were not copied because you do not teach the course you designated.", "", "", "", userHash, responseBodyArrayList);
                return;
            }
            // The copies take the target course's syllabus, not the source syllabus.
            int syllabusID = GetSyllabusIDofCourse(courseIDToWhichAnnouncementIsToBeCopied, userHash, responseBodyArrayList);

            ArrayList announcementIDArrayList = new ArrayList();
            ArrayList announcementCategoryArrayList = new ArrayList();
            ArrayList announcementVisibilityArrayList = new ArrayList();
            ArrayList announcementCourseIDArrayList = new ArrayList();
            ArrayList announcementSyllabusIDArrayList = new ArrayList();
            ArrayList announcementStartDateArrayList = new ArrayList();
            ArrayList announcementStopDateArrayList = new ArrayList();
            ArrayList announcementMessageArrayList = new ArrayList();

            // Collects every announcement of the current course across all its syllabi; a result
            // of 0 or -1 means there is nothing to copy.
            int arrayCount = collectAnnouncementsIntoArrayLists(iCourseID, announcementIDArrayList, announcementCategoryArrayList, announcementVisibilityArrayList,
                                                announcementCourseIDArrayList, announcementSyllabusIDArrayList, announcementStartDateArrayList, announcementStopDateArrayList, announcementMessageArrayList,
                                                userHash, responseBodyArrayList);
            if (arrayCount <= 0)
            {
                AppendHtmlTotalFeedbackMessage("Announcements Not Copied", "The announcements were not copied because",
                                                "there are no announcements in the current course.", "In order to copy announcements, you need to be in",
                                                "a course that has announcements in it.", userHash, responseBodyArrayList);
                return;
            }

            int iCountOfAnnouncementsCopied = 0;

            for (int i = 0; i < announcementIDArrayList.Count; i++)
            {
                int myAnnouncementID = (int)announcementIDArrayList[i];
                string myURLvalue = "cbn." + myAnnouncementID;
                // The value is Yes only when that announcement's checkbox was ticked; browsers
                // leave unticked boxes out of the post, so the value is then null.
                string myONvalue = request[myURLvalue];

                if (myONvalue == "Yes")
                {
                    // A 0 identity becomes 1, as on insert.
                    int iID = GetIdentityForColumnInTable("Announcements","AnnouncementID", userHash, responseBodyArrayList);
                    if (iID == 0)
                        iID = 1;
                    int myCategory = (int)announcementCategoryArrayList[i];
                    int myVisibility = (int)announcementVisibilityArrayList[i];
                    string myStartDate = (string)announcementStartDateArrayList[i];
                    string myStopDate = (string)announcementStopDateArrayList[i];
                    string myMessage = (string)announcementMessageArrayList[i];

                    // A positional insert in the same column order as insertDateIntoAnnouncements;
                    // the start and stop strings are copied unchanged, so the copy keeps the
                    // original window.
                    string sql = "insert into Announcements values (" +
                                 iID + ", " +
                                 myCategory + ", " +
                                 myVisibility + ", " +
                                 courseIDToWhichAnnouncementIsToBeCopied + ", " +
                                 syllabusID + ", '" +
                                 myStartDate + "', '" +
                                 myStopDate + "', '" +
                                 ConvertCriticalCharsToHtmlHexCodes(myMessage) + "')";
                    SubmitSQLExecuteNonQuery(sql, userHash);
                    iCountOfAnnouncementsCopied++;

                } // if we found a URL

            } // for each announcement

            string textForCourseLink = GetFullNameOfCourse(courseIDToWhichAnnouncementIsToBeCopied, userHash, responseBodyArrayList);
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Announcements Wizard Results", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // Worked example: 1 copy gives the word announcement, while 0 or 3 copies give
            // announcements.
            string feedbackMessage = "The announcements wizard copied " + iCountOfAnnouncementsCopied + " announcement";
            if (iCountOfAnnouncementsCopied != 1) feedbackMessage += "s";
            feedbackMessage = feedbackMessage + " into the course you designated.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, feedbackMessage, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Follow this link to switch into that course and check it out:", true, responseBodyArrayList);
            // The link switches the user into the target course; the course name is decoded from
            // hex codes before it is shown.
            string feedbackText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?switchCourse." + courseIDToWhichAnnouncementIsToBeCopied + "\">" + ConvertHtmlHexCodesToChars(textForCourseLink, false) + "</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, feedbackText, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        }

        /// <summary>
        /// Appends every announcement of one course, in AnnouncementID order, to the eight lists at
        /// matching indexes, trimming the dates and messages. Returns the row count, or -1 when the
        /// reader is null or the query finds no rows. The lists are appended to and never cleared,
        /// so callers pass empty lists.
        /// </summary>
        public int collectAnnouncementsIntoArrayLists(int intCourseID, ArrayList announcementIDArrayList, ArrayList announcementCategoryArrayList, ArrayList announcementVisibilityArrayList,
                                                    ArrayList announcementCourseIDArrayList, ArrayList announcementSyllabusIDArrayList, ArrayList announcementStartDateArrayList, ArrayList announcementStopDateArrayList, ArrayList announcementMessageArrayList,
                                                    Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iAnnouncementID = 0;
            int iCategory = 0;
            int iVisibility = 0;
            int iCourseID = 0;
            int iSyllabusID = 0;
            string StartDate = "";
            string StopDate = "";
            string Message = "";

            int arraycount = 0;

            string sql = "Select * from Announcements where CourseID = " + intCourseID + " order by AnnouncementID";
            SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);
            if (reader == null)
            {
                return -1;
            }

            // The first Read happens here, so an empty result returns -1 rather than 0; the loop
            // then handles the row already read and fetches the next one at its end.
            if (!reader.Read())
            {
                if (reader != null)
                    reader.Close();

                return -1;
            }

            bool bGettingMoreItems = true;

            while (bGettingMoreItems)
            {

                arraycount++;
                iAnnouncementID = (int)reader["AnnouncementID"];
                announcementIDArrayList.Add(iAnnouncementID);
                iCategory = (int)reader["Category"];
                announcementCategoryArrayList.Add(iCategory);
                iVisibility = (int)reader["Visibility"];
                announcementVisibilityArrayList.Add(iVisibility);
                iCourseID = (int)reader["CourseID"];
                announcementCourseIDArrayList.Add(iCourseID);
                iSyllabusID = (int)reader["SyllabusID"];
                announcementSyllabusIDArrayList.Add(iSyllabusID);
                StartDate = (string)reader["StartDate"];
                if (StartDate != null) StartDate = StartDate.Trim();
                else StartDate = "";
                announcementStartDateArrayList.Add(StartDate);
                StopDate = (string)reader["StopDate"];
                if (StopDate != null) StopDate = StopDate.Trim();
                else StopDate = "";
                announcementStopDateArrayList.Add(StopDate);
                Message = (string)reader["Message"];
                if (Message != null) Message = Message.Trim();
                else Message = "";
                announcementMessageArrayList.Add(Message);

                // The loop ends when Read returns false, after the last row has been added to
                // every list.
                bGettingMoreItems = reader.Read();
            }

            reader.Close();
            return arraycount;
        }

        // system staff, administrators, and the course's instructor and team teachers may change its announcements, as the general panel's editor links show
        private bool mayEditAnnouncementsOfCourse(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Only the user's ID and type come from userHash; the course comes from the argument.
            int iCourseID = 0, iSerfUserID = (int)userHash["ID"];
            // If sCourseID is null or not a number, TryParse leaves 0 and the checks run against
            // course 0.
            int.TryParse(sCourseID, out iCourseID);
            // A type below 3 returns true without either lookup; otherwise the user must be the
            // course's instructor or a team teacher in it, and the team-teacher lookup runs only
            // when the instructor check fails.
            return (int)userHash["Type"] < 3 || GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList) == iSerfUserID
                || IsUserTeamTeacherInCourse(iCourseID, iSerfUserID, userHash, responseBodyArrayList);
        }

        // returns the value as a plain integer literal, or an empty string when it is not a number
        private static string SqlNumber(string sValue)
        {
            long lValue;
            // TryParse accepts an optional sign and surrounding white space, so " 42 " returns 42
            // and "-3" returns -3, while null, an empty string, "4.5" or "12abc" return an empty
            // string.
            if (long.TryParse(sValue, out lValue))
                return lValue.ToString();
            return "";
        }

    } // end of class
}
