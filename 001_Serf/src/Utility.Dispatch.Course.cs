/*
 * Routes the courses area's commands to their handler objects. It is reached only when the system
 * area has not claimed the command. The method first assumes the command is its own and tries an
 * exact, case-sensitive match against the whole command names. Only if none fits does it test
 * prefixes, for commands that carry an ID or other values after their name. Every matched branch
 * writes its answer through the shared user hash and response list. A command that matches nothing
 * clears bHandled, so the dispatcher moves on to the syllabus, item, records, affinity and
 * import/export areas, in that order.
 */
using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The courses area's commands: courses (list, create, delete, edit, switch, team teaching), rosters (students,
	//assistants, metrics), e-mail (registering, notifications, profiles, grids, group mail), announcements, styles,
	//and what students submit and inspect. The control panel's links are capitalized and show a form; each form posts
	//to the lower-case command of the handler that reads it. Commands that carry an ID carry it after their name.
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// Matching runs in two stages: the switch catches whole names, and only what falls out of
		/// it meets the StartsWith chain after it, tested in order until one fits. For example,
		/// "switchCourse.12" matches no case, then starts with "switchCourse." and goes to
		/// switchCourse with bHandled still true, while "Foo" fails every test and leaves with
		/// bHandled false.
		/// </summary>
		partial void DispatchCourseCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// All five handlers are built on every call, before the command is known, so a command
			// that belongs to a later area still passes through these constructors; Announcements
			// and Tables are built only inside the branches that use them.
			Course course = new Course();
			Roster roster = new Roster();
			Email email = new Email();
			Styles styles = new Styles();
			Students students = new Students();
			// h and r are shorter names for the same hash and list, so anything a handler adds to
			// r lands in the caller's response.
			Hashtable h = userHash;
			ArrayList r = responseBodyArrayList;
			// Set before matching because every switch case returns at once; from here only the
			// final else of the prefix chain can turn it back to false.
			bHandled = true;

			// A string switch compares ordinally and case-sensitively, which keeps a capitalized
			// link such as "CreateCourse" apart from the lower-case "createCourse"; a name with
			// anything appended matches no case and goes on to the prefix tests.
			switch (sCommand)
			{
				// ---------------- courses ----------------
				case "ListCourses": course.listCourses(h, r); return;
				case "CreateCourse": course.displayCreateCourseForm(h, r); return;
				case "createCourse": course.createCourse(h, r); return;
				case "DeleteCourse": course.displayDeleteCourseForm(h, r); return;
				case "deleteCourse": course.deleteCourse(h, r); return;
				case "deleteCourses": course.deleteCourses(h, r); return;
				case "EditCourseMenu": course.displayEditCourseMenuForm(h, r); return; // posts EditCourse with CourseID
				case "EditCourse": course.displayEditCourseForm(h, r); return; // posts editCourse
				case "EditCurrentCourse": course.displayEditCurrentCourseForm(h, r); return;
				case "editCourse": course.editCourse(h, r); return;
				case "SwitchCourse": course.displaySwitchCourseForm(false, h, r); return; // links switchCourse.<CourseID>
				case "TeamTeaching": course.displayTeamTeachingForm(h, r); return;
				case "addTeamTeacher": course.addTeamTeacher(h, r); return;
				case "removeTeamTeacher": course.removeTeamTeacher(h, r); return;

				// ---------------- rosters ----------------
				case "ListRosters": roster.listRosters(h, r); return;
				case "CreateRoster": roster.displayCreateRosterForm(h, r); return;
				case "createRoster": roster.createRoster(h, r); return;
				case "DeleteRoster": roster.displayDeleteRosterForm(h, r); return;
				case "deleteRoster": roster.deleteRoster(h, r); return;
				case "ViewRoster": roster.viewCurrentRoster(h, r); return;
				case "AddStudentToRoster": roster.displayAddStudentToRosterForm(h, r); return;
				case "addStudentToRoster": roster.addStudentToRoster(h, r); return;
				case "DropStudentFromRoster": roster.displayDropStudentFromRosterForm(h, r); return;
				case "dropStudentFromRoster": roster.dropStudentFromRoster(h, r); return;
				case "DropAddToRoster": roster.displayDropAddStudentToRosterForms(h, r); return; // rosters a new student, drops one, shows one's metrics
				case "seeMetricsForStudentOnRoster": roster.seeMetricsForStudentOnRoster(h, r); return;
				case "ReconfigureRoster": roster.displayReconfigureRosterForm(h, r); return;
				case "reconfigureSpecificRoster": roster.displayReconfigureSpecificRosterForm(h, r); return;
				case "reconfigureRoster": roster.reconfigureRoster(h, r); return;
				case "AssignAssistant": roster.displayAssignAssistantToRosterForm(h, r); return;
				case "assignAssistantToRoster": roster.assignAssistantToRoster(h, r); return;
				case "UnassignAssistant": roster.displayUnassignAssistantFromRosterForm(h, r); return;
				case "unassignAssistantFromRoster": roster.unassignAssistantFromRoster(h, r); return;

				// ---------------- e-mail, notifications and profiles ----------------
				case "RegisterEmail": email.displayRegisterEmailForm(false, h, r); return;
				case "registerEmail": email.registerEmailAddress(false, h, r); return;
				case "MyEmail": email.displayMyEmail(h, r); return;
				case "AssignEmail": email.displayAssignEmailForm(h, r); return;
				case "assignEmail": email.assignEmail(h, r); return;
				case "AutomaticNotifications": email.displayAutomaticNotificationsForm(h, r); return;
				case "automaticNotifications": email.automaticNotifications(h, r); return;
				case "InstructorEmail": email.displayInstructorEmailGrid(h, r); return; // the panel's link when the course has no single instructor address
				case "AssistantEmail": email.displayAssistantEmailGrid(h, r); return; // the same for assistants
				case "EmailClassmate": email.displayClassmateEmailGrid(h, r); return;
				case "SendEmail": email.displayEmailGridForInstructors(h, r); return;
				// EmailEveryone and EmailMoreThanOne call the same form method and differ only in
				// the leading flag, true here and false on the next line.
				case "EmailEveryone": email.displayEmailEveryoneForm(true, h, r); return; // posts emailGroup
				case "EmailMoreThanOne": email.displayEmailEveryoneForm(false, h, r); return;
				case "emailGroup": email.emailGroup(h, r); return;
				case "Socialize": email.displayClassmateSocializeGrid(h, r); return;
				case "EditProfile": email.displayEditProfileForm(h, r); return;
				case "editProfile": email.editProfile(h, r); return;

				// ---------------- announcements ----------------
				case "insertAnnouncement": new Announcements().insertAnnouncement(h, r); return;
				case "editAnnouncement": new Announcements().editAnnouncement(h, r); return;

				// ---------------- styles ----------------
				case "ListStyles": styles.listStyles(h, r); return;
				case "CreateStyle": styles.displayCreateStyleForm(h, r); return;
				case "createStyle": styles.createStyle(h, r); return;
				case "DeleteStyle": styles.displayDeleteStyleForm(h, r); return;
				case "deleteStyle": styles.deleteStyle(h, r); return;
				// EditStyle and EditDefaultStyle share one form method; only the flag differs,
				// false here and true on the next line.
				case "EditStyle": styles.displayEditStyleForm(false, h, r); return; // the course's style
				case "EditDefaultStyle": styles.displayEditStyleForm(true, h, r); return;
				case "editStyle": styles.editStyle(h, r); return;
				case "ReconfigureStyle": styles.displayReconfigureStyleForm(h, r); return;
				case "reconfigureSpecificStyle": styles.displayReconfigureSpecificStyleForm(h, r); return;
				case "reconfigureStyle": styles.reconfigureStyle(h, r); return;
				// Both default-style commands run the same two steps in the same order: a load
				// through a fresh Tables object, then reloadStyles. Both steps write into r, the
				// load's output ahead of the reload's. The two commands differ only in the flag,
				// false here and true on the next line.
				case "LoadMissingDefaultStyles": new Tables().LoadSerfDefaultStyle(false, h, r); styles.reloadStyles(h, r); return;
				case "LoadAllDefaultStyles": new Tables().LoadSerfDefaultStyle(true, h, r); styles.reloadStyles(h, r); return;

				// ---------------- what students submit and inspect ----------------
				case "SubmitAssignments": students.displaySubmitAssignmentsForm(h, r); return; // posts SubmitAssignment with Assignments
				case "SubmitAssignment": students.displaySubmitSpecificAssignmentForm(h, r); return;
				case "SubmitWebAssignment": students.submitWebAssignment(h, r); return;
				case "submitFileAssignment": students.submitFileAssignment(h, r); return;
				// The last whole-name case. A command such as "SubmitFileAssignment42" or
				// "Gallery7" misses every case and is caught by its prefix after the switch. The
				// lower-case "submitFileAssignment" returns from the switch and never meets the
				// prefix tests, which compare case-sensitively anyway.
				case "InspectAssignments": students.inspectAssignments(h, r); return;
			}

			// commands that carry a value after their name
			if (sCommand.StartsWith("switchCourse.")) course.switchCourse(h, r); // switchCourse.<CourseID>
			else if (sCommand.StartsWith("ViewProfile")) email.ViewProfile(h, r); // ViewProfile<UserID>
			else if (sCommand.StartsWith("InsertAnnouncement.")) new Announcements().displayInsertAnnouncementForm(h, r); // InsertAnnouncement.<editor width>.<panel>
			else if (sCommand.StartsWith("EditAnnouncement.")) new Announcements().displayEditAnnouncementForm(h, r); // EditAnnouncement.<editor width>.<AnnouncementID>
			else if (sCommand.StartsWith("DeleteAnnouncement")) new Announcements().deleteAnnouncement(h, r); // DeleteAnnouncement<AnnouncementID>
			else if (sCommand.StartsWith("SubmitWebfolio")) students.displaySubmitWebFolioForm(h, r); // SubmitWebfolio<EventID>
			else if (sCommand.StartsWith("SubmitWebquery")) students.displaySubmitWebQueryForm(h, r); // SubmitWebquery<EventID>
			else if (sCommand.StartsWith("SubmitEmbedded")) students.displaySubmitEmbeddedForm(h, r); // SubmitEmbedded<EventID>
			else if (sCommand.StartsWith("SubmitFileAssignment")) students.displaySubmitFileSubmissionAssignmentForm(h, r); // SubmitFileAssignment<EventID>
			else if (sCommand.StartsWith("Gallery")) students.displayGalleryForSyllabusEvent(h, r); // Gallery<EventID>
			else bHandled = false;
		}
	}
}
