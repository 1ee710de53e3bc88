using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The system area's commands: system staff and users (list, create, delete, find, states), passwords, control panels
	//and menu bars, CD-ROM setup, website upload, backup and restore, cleaning, search and replace, indexes, locks,
	//trace, memory, wizards, history, portals and ticket offices. The control panel's links are capitalized and show
	//a form; each form posts to the lower-case command of the handler that reads it.
	//</summary>
	public partial class Utility
	{
		partial void DispatchSystemCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			SystemRequest s = new SystemRequest();
			Hashtable h = userHash;
			ArrayList r = responseBodyArrayList;
			bHandled = true;

			switch (sCommand)
			{
				// ---------------- system staff, administrators, instructors, assistants, students ----------------
				case "ListSystemStaff": s.listSystemStaff(h, r); return;
				case "ListAdministrators": s.listAdministrators(h, r); return;
				case "ListInstructors": s.listInstructors(h, r); return;
				case "ListAssistants": s.listAssistants(h, r); return;
				case "ListStudents": s.listStudents(h, r); return;
				case "ListAllUsers": s.listAllUsers(h, r); return;
				case "States": s.listStates(h, r); return;
				case "CreateSystemStaff": s.displayCreateNewSystemStaffForm(h, r); return;
				case "CreateAdministrator": s.displayCreateNewAdministratorForm(h, r); return;
				case "CreateInstructor": s.displayCreateNewInstructorForm(h, r); return;
				case "CreateAssistant": s.displayCreateNewAssistantForm(h, r); return;
				case "CreateStudent": s.displayCreateNewStudentForm(h, r); return;
				case "createSystemStaff": new CreateUser().createSystemStaff(h, r); return;
				case "createAdministrator": new CreateUser().createAdministrator(h, r); return;
				case "createInstructor": new CreateUser().createInstructor(h, r); return;
				case "createAssistant": new CreateUser().createAssistant(h, r); return;
				case "createStudent": new CreateUser().createStudent(h, r); return;
				case "DeleteSystemStaff": s.deleteSystemStaffForm(h, r); return;
				case "DeleteAdministrator": s.deleteAdministratorForm(h, r); return;
				case "DeleteInstructor": s.deleteInstructorForm(h, r); return;
				case "DeleteAssistant": s.deleteAssistantForm(h, r); return;
				case "DeleteStudent": s.deleteStudentForm(h, r); return;
				case "deleteSystemStaff": new DeleteUser().deleteSystemStaff(h, r); return;
				case "deleteAdministrator": new DeleteUser().deleteAdministrator(h, r); return;
				case "deleteInstructor": new DeleteUser().deleteInstructor(h, r); return;
				case "deleteAssistant": new DeleteUser().deleteAssistant(h, r); return;
				case "deleteStudent": new DeleteUser().deleteStudent(h, r); return;
				case "FindUser": s.displayFindUserForm(h, r); return;
				case "findUser": s.findUser(h, r); return;
				case "CreateAddStudentToRoster": s.displayCreateAddStudentToRosterForm(h, r); return;
				case "createAddStudentToRoster": s.createAddStudentToRoster(h, r); return;

				// ---------------- passwords ----------------
				case "ChangeYourPassword": new ChangePassword().displayPasswordForm(false, h, r); return;
				case "changePassword": new ChangePassword().changePassword(0, false, h, r); return;
				case "ChangeSomePassword": new ChangePassword().displayChangeSomePasswordForm(h, r); return;
				case "changeSomePassword": new ChangePassword().changePassword(1, false, h, r); return;

				// ---------------- control panels and menu bars ----------------
				case "PanelAdministrators": s.displayPanelAdministratorsForm(h, r); return;
				case "panelAdministrators": s.panelAdministrators(h, r); return;
				case "MenuBarAdministrators": s.displayMenuBarAdministratorsOrInstructorsForm(2, h, r); return;
				case "menubarAdministrators": s.menubarAdministratorsOrInstructors(2, h, r); return;
				case "MenuBarInstructors": s.displayMenuBarAdministratorsOrInstructorsForm(3, h, r); return;
				case "menubarInstructors": s.menubarAdministratorsOrInstructors(3, h, r); return;

				// ---------------- CD-ROM setup and website upload ----------------
				case "CDinfo": s.displayCDinfoForm(false, h, r); return;
				case "cdInfo": s.changeCDinfo(false, h, r); return;
				case "WebsiteUpload": s.displayWebsiteUploadForm(false, h, r); return;
				case "websiteUpload": s.websiteUpload(false, h, r); return;
				case "WebsiteInspect": s.WebsiteInspect(false, h, r); return;

				// ---------------- backup, restore, cleaning, search and replace, indexes, locks ----------------
				case "Backup": s.displayBackupForm(h, r); return;
				case "backupNew": s.backupNew(false, h, r); return;
				case "Restore": s.displayRestoreForm(h, r); return;
				case "Clean": s.displayCleanForm(h, r); return;
				case "clean": s.clean(h, r); return;
				case "SearchReplace": s.displaySearchReplaceForm(h, r); return;
				case "searchReplace": s.searchReplacePreview(h, r); return;
				case "searchReplaceDoIt": s.searchReplaceDoIt(h, r); return;
				case "Indexes": s.displayIndexes(h, r); return;
				case "updateIndexes": s.createOrUpdateIndexes(h, r); return;
				case "dropIndexes": s.dropIndexes(h, r); return;
				case "Locks": s.displayLocks(h, r); return;

				// ---------------- trace, memory, shut down ----------------
				case "Trace": s.displayTraceOptions(h, r); return;
				case "startTrace": s.startTrace(h, r); return;
				case "stopTrace": s.stopTrace(h, r); return;
				case "inspectTrace": s.inspectTrace(h, r); return;
				case "deleteTrace": s.deleteTrace(h, r); return;
				case "MonitorMemory": s.monitorMemory(h, r); return;
				case "GarbageCollect": s.garbageCollect(h, r); return;

				// ---------------- wizards ----------------
				case "Jumpstart": s.displayJumpstartForm(h, r); return;
				case "jumpstart": s.jumpstartAuthor(h, r); return;
				case "AnnouncementsWizard": s.displayAnnouncementsWizardForm(h, r); return;
				case "announcementsWizard": new Announcements().runAnnouncementsWizard(h, r); return; // the wizard's form (SystemRequest.JumpstartAndAnnouncementsWizardForms.cs) posts here

				// ---------------- history of requests ----------------
				case "ViewHistory": new History().displayViewHistoryForm(false, h, r); return;
				case "ViewUsageReportsOnThisChannel": new History().displayViewHistoryForm(true, h, r); return; // "Get a Usage Report" (SystemRequest.cs): the history of the current course
				case "viewHistory": new History().viewHistory(h, r); return;
				case "viewHistoryOnThisChannel": new History().viewHistory(h, r); return; // its form carries the channel's CourseID
				case "truncateHistory": new History().truncateHistory(h, r); return;

				// ---------------- portals ----------------
				case "MonitorPortals": new Portal().DisplayPortalMenu(h, r); return;
				case "ListPortals": new Portal().ListPortals(h, r); return;
				case "CreatePortal": new Portal().DisplayCreatePortalForm(h, r); return;
				case "createPortal": new Portal().CreatePortal(h, r); return;
				case "DeletePortal": new Portal().DisplayDeletePortalForm(h, r); return;
				case "deletePortal": new Portal().DeletePortal(h, r); return;
				case "ReconfigurePortal": new Portal().DisplayReconfigurePortalForm(h, r); return;
				case "reconfigureSpecificPortal": new Portal().DisplayReconfigureSpecificPortalForm(h, r); return;
				case "reconfigurePortal": new Portal().ReconfigurePortal(h, r); return;

				// ---------------- ticket offices ----------------
				case "ListTicketOffices": new TicketOffice().ListTicketOffices(h, r); return;
				case "CreateTicketOffice": new TicketOffice().DisplayCreateTicketOfficeForm(h, r); return;
				case "createTicketOffice": new TicketOffice().CreateTicketOffice(h, r); return;
				case "DeleteTicketOffice": new TicketOffice().DisplayDeleteTicketOfficeForm(h, r); return;
				case "deleteTicketOffice": new TicketOffice().DeleteTicketOffice(h, r); return;
				case "ReconfigureTicketOffice": new TicketOffice().DisplayReconfigureTicketOfficeForm(h, r); return;
				case "reconfigureSpecificTicketOffice": new TicketOffice().DisplayReconfigureSpecificTicketOfficeForm(h, r); return;
				case "reconfigureTicketOffice": new TicketOffice().ReconfigureTicketOffice(h, r); return;
				case "Register": new TicketOffice().RegisterWithEmailVerification(h, r); return; // the ticket office's registration item (category 33) posts here
			}

			// commands that carry a value after their name
			if (sCommand.StartsWith("deleteBackup")) s.deleteBackup(h, r); // deleteBackup<time>: the backup's directory name follows "delete"
			else if (sCommand.StartsWith("restoreFromBackup")) s.restoreFromBackup(h, r); // restoreFromBackup<time>
			else if (sCommand.StartsWith("AjaxGradedLaunchResponse")) s.AjaxGradedLaunchResponse(h, (string)h["URL"], r);
			else bHandled = false;
		}

		//<summary>
		//The system area's commands for users who are not logged on: the ticket office's e-mail confirmation link
		//(CRP.<passkey>), the remote CD-ROM setup and information requests, remote student creation, the demo course
		//and jumpstart author requests (their forms, and the request keys that Serf.config names).
		//</summary>
		partial void DispatchVisitorCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			SystemRequest s = new SystemRequest();
			Hashtable h = userHash;
			ArrayList r = responseBodyArrayList;
			bHandled = true;

			// machine-to-machine requests answer with bare text, their values in the query string
			if (sCommand.StartsWith("RemoteCDsetup")) { s.RemoteCDsetup(h, (string)h["URL"], r); return; }
			if (sCommand.StartsWith("RemoteCDinfo")) { s.RemoteCDinfo(h, (string)h["URL"], r); return; }
			if (sCommand.StartsWith("RemoteStudentCreation")) { s.RemoteStudentCreation(h, (string)h["URL"], r); return; }

			bool bRequestKey = c.hashRequestsRoster.ContainsKey(sCommand.ToLower()) || c.hashRequestsJumpstartAuthor.ContainsKey(sCommand.ToLower());
			if (!sCommand.StartsWith("CRP.") && sCommand != "autoRequestLogon" && sCommand != "autoRequestInstructorJumpstart" && !bRequestKey)
			{
				bHandled = false;
				return;
			}
			FillHashWithCriticalStyleValues(h);
			FillHashWithStyleParameters(0, h, h, r);
			if (sCommand.StartsWith("CRP."))
			{
				// success logs the new user on (or redirects); a failure leaves only its message, which gets a page around it
				ArrayList messages = new ArrayList();
				if (new TicketOffice().FinishTicketOfficeRegistering(sCommand.Substring(4), h, messages))
				{
					r.AddRange(messages);
					return;
				}
				BeginHtmlFile(r, true, h);
				r.AddRange(messages);
				ConcludeHtmlFile(false, true, 14, h, r);
			}
			else if (sCommand == "autoRequestLogon") s.autoRequestLogon(h, r);
			else if (sCommand == "autoRequestInstructorJumpstart") s.autoRequestInstructorJumpstart(h, r);
			else s.handleRequestInUrl(h, r);
		}
	}
}
