/*
 * Sends one command string from a request to the Affinity method (or the chat) that handles it,
 * and reports through bHandled whether anything did. The command is split at its first period into
 * a name and an argument. The name selects a case in a single switch, and each case writes its
 * output into the response list and returns at once. Commands whose IDs follow the name with no
 * period can match no case, so they fall through to prefix tests after the switch. Only when those
 * fail too is bHandled reset to false.
 */
using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//Affinity clusters, groups, communities, roles, discussions, libraries, e-mail, ezines and
	//chat: each command goes to the handler that its link or form expects. Links carry an ID
	//after a period ("EnterAffinity.12"); forms post to the lower-case command of their handler.
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// A partial method cannot return a value, so the result travels in the ref flag. It is set
		/// true first so that every early return below reports the command as handled without
		/// setting it again.
		/// </summary>
		partial void DispatchAffinityCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// One Affinity serves every case. It is built before the command is known, so it is
			// made even for chat or unmatched commands; h and r are only short aliases.
			Affinity a = new Affinity();
			Hashtable h = userHash;
			ArrayList r = responseBodyArrayList;
			bHandled = true;

			// the command's name, and what follows its first period (an ID, or "ThreadID.PostID")
			string sName = sCommand;
			string sArg = "";
			// Only the first period splits: "ViewThread.3.7" gives the name "ViewThread" and the
			// argument "3.7". With no period the name is the whole command and the argument is
			// empty, which several cases test through sArg.Length.
			int iPeriod = sCommand.IndexOf(".");
			if (iPeriod != -1)
			{
				sName = sCommand.Substring(0, iPeriod);
				sArg = sCommand.Substring(iPeriod + 1);
			}

			// The switch compares exactly and case-sensitively, so "CreateAffinityCluster" and
			// "createAffinityCluster" are distinct commands, and an unlisted name simply leaves
			// the switch.
			switch (sName)
			{
				// ---------------- affinity clusters (system staff) ----------------
				case "AffinityClusters": a.DisplayAffinityClusterMenu(h, r); return;
				case "ListAffinityClusters": a.ListAffinityClusters(h, r); return;
				case "CreateAffinityCluster": a.DisplayCreateAffinityClusterForm(h, r); return;
				case "createAffinityCluster": a.CreateAffinityCluster(h, r); return;
				case "DeleteAffinityCluster": a.DisplayDeleteAffinityClusterForm(h, r); return;
				case "deleteAffinityCluster": a.DeleteAffinityCluster(h, r); return;
				case "ReconfigureAffinityCluster": a.DisplayReconfigureAffinityClusterForm(h, r); return;
				// Reconfiguring takes three commands in turn; the middle, lower-case
				// "reconfigureSpecific…" one still only displays a form, while the last one
				// applies the change.
				case "reconfigureSpecificAffinityCluster": a.DisplayReconfigureSpecificAffinityClusterForm(h, r); return;
				case "reconfigureAffinityCluster": a.ReconfigureAffinityCluster(h, r); return;
				case "EditEnterCommunitiesWelcome": a.DisplayEditEnterCommunitiesWelcomeForm(h, r); return;
				case "editEnterCommunitiesWelcome": a.EditEnterCommunitiesWelcome(h, r); return;

				// ---------------- roles and privileges ----------------
				case "AffinityRoles": a.DisplayAffinityRolesMenu(h, r); return;
				case "ListAffinityRoles": a.ListAffinityRoles(h, r); return;
				case "CreateAffinityRole": a.DisplayCreateAffinityRoleForm(h, r); return;
				case "createAffinityRole": a.CreateAffinityRole(h, r); return;
				case "DeleteAffinityRole": a.DisplayDeleteAffinityRoleForm(h, r); return;
				case "deleteAffinityRole": a.DeleteAffinityRole(h, r); return;
				case "ReconfigureAffinityRole": a.DisplayReconfigureAffinityRoleForm(h, r); return;
				case "reconfigureSpecificAffinityRole": a.DisplayReconfigureSpecificAffinityRoleForm(h, r); return;
				case "reconfigureAffinityRole": a.ReconfigureAffinityRole(h, r); return;
				// Granting privileges follows the same three-step pattern, though its two display
				// methods here begin with a lower-case "display".
				case "GiveAffinityRolePrivileges": a.displayGiveAffinityRolePrivilegesForm(h, r); return;
				case "GiveSpecificAffinityRolePrivileges": a.displayGiveSpecificAffinityRolePrivilegesForm(h, r); return;
				case "giveSpecificAffinityRolePrivileges": a.GiveSpecificAffinityRolePrivileges(h, r); return;
				// This goes straight to the assignment form, passing 0 as its first argument.
				case "AssignAffinityRoles": a.displayAssignAffinityRolesForm(0, h, r); return;
				case "AssignAffinityRolesToUsers": a.AssignAffinityRolesToUsers(h, r); return;

				// ---------------- groups (affinities) ----------------
				case "EnterAffinity":
					// "EnterAffinity.12" enters group "12" directly, and a bare "EnterAffinity"
					// shows the menu instead. The same ID-or-menu test is used below for
					// communities, discussions, libraries and ezines.
					if (sArg.Length > 0) a.EnterAffinity(sArg, h, r);
					else a.DisplayEnterAffinityMenu(true, true, false, h, r);
					return;
				// This differs from the bare EnterAffinity menu only in its first argument, false
				// instead of true.
				case "SwitchAffinities": a.DisplayEnterAffinityMenu(false, true, false, h, r); return;
				case "ManageAffinity": a.DisplayManageAffinityMenu(h, r); return;
				case "ListAffinities": a.ListAffinities(h, r); return;
				case "CreateAffinity": a.DisplayCreateAffinityForm(h, r); return;
				case "createAffinity": a.CreateAffinity(h, r); return;
				case "DeleteAffinity": a.DisplayDeleteAffinityForm(h, r); return;
				case "deleteAffinity": a.DeleteAffinity(h, r); return;
				case "ReconfigureAffinity": a.DisplayReconfigureAffinityForm(h, r); return;
				case "reconfigureSpecificAffinity": a.DisplayReconfigureSpecificAffinityForm(h, r); return;
				case "reconfigureAffinity": a.ReconfigureAffinity(h, r); return;
				case "EditAffinityWelcome": a.DisplayEditAffinityWelcomeMenu(h, r); return;
				case "EditThisAffinityWelcome": a.DisplayEditAffinityWelcomeForm(h, r); return;
				case "editThisAffinityWelcome": a.EditAffinityWelcome(h, r); return;
				case "EditDiscussionWelcome": a.DisplayEditDiscussionWelcomeMenu(h, r); return;
				case "EditThisDiscussionWelcome": a.DisplayEditDiscussionWelcomeForm(h, r); return;
				case "editThisDiscussionWelcome": a.EditDiscussionWelcome(h, r); return;

				// ---------------- communities ----------------
				case "EnterCommunity":
					// The community is entered with the same three flags the community menu gets,
					// followed by the ID text.
					if (sArg.Length > 0) a.EnterCommunity(true, true, false, sArg, h, r);
					else a.DisplayEnterCommunityMenu(true, true, false, h, r);
					return;
				case "CreateAffinityCommunity": a.DisplayCreateAffinityCommunityForm(h, r); return;
				case "createAffinityCommunity": a.CreateAffinityCommunity(h, r); return;
				case "DeleteAffinityCommunity":
					if (sArg.Length > 0) a.DisplayDeleteAffinityCommunityAreYouSureForm(sArg, h, r);
					else a.DisplayDeleteAffinityCommunityMenu(h, r);
					return;
				case "deleteAffinityCommunity": a.DeleteAffinityCommunity(h, r); return;
				case "RenameAffinityCommunity":
					if (sArg.Length > 0) a.DisplayRenameAffinityCommunityForm(sArg, h, r);
					else a.DisplayRenameAffinityCommunityMenu(h, r);
					return;
				case "renameAffinityCommunity": a.RenameAffinityCommunity(h, r); return;
				case "EditAffinityCommunityWelcome": a.DisplayEditAffinityCommunityWelcomeMenu(h, r); return;
				case "EditThisAffinityCommunityWelcome": a.DisplayEditAffinityCommunityWelcomeForm(h, r); return;
				case "editThisAffinityCommunityWelcome": a.EditAffinityCommunityWelcome(h, r); return;

				// ---------------- discussions ----------------
				case "EnterAffinityDiscussions": a.DisplayMenuOfAffinityDiscussions(false, false, h, r); return;
				// The argument is passed as text even when it is empty, with no fallback to a
				// menu; the library and ezine entries below do the same.
				case "EnterAffinityForum": a.EnterAffinityForum(sArg, false, h, r); return;
				// Both names fall through to the single discussion-creation form.
				case "CreateAffinityDiscussion":
				case "CreateAffinityForum": a.DisplayCreateAffinityDiscussionForm(h, r); return;
				case "createAffinityDiscussion": a.CreateAffinityDiscussion(h, r); return;
				case "DeleteAffinityDiscussion": a.DisplayDeleteAffinityDiscussionMenu(h, r); return;
				// Here the ID always goes to the are-you-sure form, even when empty; the deletion
				// menu belongs to DeleteAffinityDiscussion instead.
				case "DeleteAffinityForum": a.DisplayDeleteAffinityDiscussionAreYouSureForm(sArg, h, r); return;
				case "deleteThreadedDiscussionForum": a.DeleteThreadedDiscussionForum(h, r); return;
				case "RenameAffinityDiscussion":
					if (sArg.Length > 0) a.DisplayRenameAffinityDiscussionForumForm(sArg, h, r);
					else a.DisplayRenameAffinityDiscussionMenu(h, r);
					return;
				case "renameAffinityDiscussion": a.RenameAffinityDiscussionForum(h, r); return;
				// The table-of-contents, sort and search commands carry no ID and act on the forum
				// that GetIDofCurrentThreadedForum returns from h and r.
				case "ListDiscussionTopics": a.ViewThreadedForumTableOfContents(false, false, true, true, a.GetIDofCurrentThreadedForum(h, r), false, h, r); return;
				case "SortDiscussionByDate": a.SortDiscussionByDate(a.GetIDofCurrentThreadedForum(h, r), false, h, r); return;
				case "SortDiscussionByAuthor": a.SortDiscussionByAuthor(a.GetIDofCurrentThreadedForum(h, r), false, h, r); return;
				case "SearchDiscussion": a.DisplaySearchDiscussionForm(a.GetIDofCurrentThreadedForum(h, r), false, h, r); return;
				case "searchDiscussion": a.SearchDiscussionForum(false, h, r); return;
				case "StartDiscussionThread": a.DisplayStartDiscussionThreadForm(false, h, r); return;
				case "createAffinityForumThread": a.CreateAffinityDiscussionThread(false, h, r); return;
				case "ViewThread":
					{
						// "ViewThread.<ThreadID>.<PostID>" (the bookmark after # stays in the browser)
						string[] ids = sArg.Split('.');
						// "ViewThread.12.34" opens thread 12 at post 34, and "ViewThread.12"
						// passes -1 for the post. Convert.ToInt32 throws FormatException on an
						// empty or non-numeric part, and nothing here catches it.
						a.ViewThread(Convert.ToInt32(ids[0]), (ids.Length > 1) ? Convert.ToInt32(ids[1]) : -1, false, h, r);
						return;
					}
				// Responding and creating a subtopic share one form and differ only in the last
				// flag, true for a subtopic; their posted lower-case commands split the same way.
				// The argument must be numeric text, as for ViewThread.
				case "RespondToForum": a.DisplayRespondToForumForm(Convert.ToInt32(sArg), false, false, h, r); return;
				case "CreateForumSubtopic": a.DisplayRespondToForumForm(Convert.ToInt32(sArg), false, true, h, r); return;
				case "respondToForum": a.RespondToForum(false, false, h, r); return;
				case "createForumSubtopic": a.RespondToForum(false, true, h, r); return;
				// The message commands pass their argument on as unparsed text.
				case "EditThreadedForumMessage": a.DisplayEditThreadedForumMessageForm(sArg, false, h, r); return;
				case "editThreadedForumMessage": a.EditThreadedForumMessage(false, h, r); return;
				case "DeleteThreadedForumMessage": a.DisplayDeleteThreadedForumTopicAreYouSureForm(sArg, false, h, r); return;
				case "deleteThreadedForumMessage": a.DeleteThreadedForumMessage(false, h, r); return;
				case "ReplaceThreadedForumMessage": a.DisplayReplaceThreadedForumMessageForm(sArg, false, h, r); return;
				case "censureThreadedForumMessage": a.CensureThreadedForumMessage(false, h, r); return;

				// ---------------- libraries ----------------
				case "EnterAffinityLibraries": a.DisplayMenuOfAffinityLibraries(false, false, h, r); return;
				case "EnterAffinityLibrary": a.EnterAffinityLibrary(sArg, false, h, r); return;
				case "CreateAffinityLibrary": a.DisplayCreateAffinityLibraryForm(h, r); return;
				case "createAffinityLibrary": a.CreateAffinityLibrary(h, r); return;
				case "DeleteAffinityLibrary":
					if (sArg.Length > 0) a.DisplayDeleteAffinityLibraryAreYouSureForm(sArg, h, r);
					else a.DisplayDeleteAffinityLibraryMenu(h, r);
					return;
				case "deleteAffinityLibrary": a.DeleteAffinityLibrary(h, r); return;
				case "RenameAffinityLibrary":
					if (sArg.Length > 0) a.DisplayRenameAffinityLibraryForm(sArg, h, r);
					else a.DisplayRenameAffinityLibraryMenu(h, r);
					return;
				case "renameAffinityLibrary": a.RenameAffinityLibrary(h, r); return;
				// Listing passes no ID, whereas the sort commands take the current library from
				// GetIDofCurrentLibrary.
				case "ListLibraryContents": a.ViewLibraryTableOfContents(false, false, h, r); return;
				case "SortLibraryByDate": a.SortLibraryByDate(a.GetIDofCurrentLibrary(h, r), false, h, r); return;
				case "SortLibraryByAuthor": a.SortLibraryByAuthor(a.GetIDofCurrentLibrary(h, r), false, h, r); return;
				case "SearchLibrary": a.DisplaySearchAffinityLibraryForm(false, h, r); return;
				case "searchLibrary": a.SearchAffinityLibrary(false, h, r); return;
				case "UploadToLibrary":
					if (sArg.Length > 0) a.DisplayUploadToLibraryFolderForm(sArg, false, h, r);
					else a.DisplayUploadToLibraryMenu(false, h, r);
					return;
				case "uploadToLibraryFolder": a.UploadToLibraryFolder(false, h, r); return;
				case "UploadToNewLibraryFolder": a.DisplayUploadToNewLibraryFolderForm(false, h, r); return;
				case "uploadToNewLibraryFolder": a.UploadToNewLibraryFolder(false, h, r); return;
				// A new subfolder takes the argument text, while a new top-level folder takes
				// none.
				case "UploadToNewLibrarySubfolder": a.DisplayUploadToNewLibrarySubfolderForm(sArg, false, h, r); return;
				case "EditLibraryPosting": a.DisplayEditLibraryPostingForm(sArg, false, h, r); return;
				case "editLibraryPosting": a.EditLibraryPosting(false, h, r); return;
				case "DeleteLibraryPosting": a.DisplayDeleteLibraryPostingAreYouSureForm(sArg, false, h, r); return;
				case "deleteLibraryPosting": a.DeleteLibraryPosting(false, h, r); return;
				case "DeleteLibraryFolder": a.DisplayDeleteLibraryFolderAreYouSureForm(sArg, false, h, r); return;
				case "deleteLibraryFolder": a.DeleteLibraryFolder(false, h, r); return;
				case "ReplaceLibraryPosting": a.DisplayReplaceLibraryPostingForm(sArg, false, h, r); return;
				case "censureLibraryPosting": a.CensureLibraryPosting(false, h, r); return;

				// ---------------- e-mail ----------------
				case "EnterAffinityEmail": a.DisplayAffinityEmailMenu(h, r); return;
				case "AffinityEmailGrid": a.DisplayAffinityEmailGrid(false, h, r); return;
				// Both e-mail commands open the same form, with true only for Everyone.
				case "AffinityEmailMany": a.DisplayAffinityEmailSeveralForm(false, h, r); return;
				case "AffinityEmailEveryone": a.DisplayAffinityEmailSeveralForm(true, h, r); return;
				case "affinityEmailSeveral": a.affinityEmailSeveral(h, r); return;
				case "AffinityHideFromEmailSettings": a.DisplayAffinityEmailHideFromEmailGridForm(h, r); return;
				case "affinityEmailSettings": a.affinityEmailSettings(h, r); return;
				case "AffinityDiscussionEmailToggle": a.DisplayAffinityEmailDiscussionToggleForm(h, r); return;
				case "affinityDiscussionSettings": a.affinityDiscussionSettings(h, r); return;
				case "AffinityEzineEmailSettings": a.DisplayAffinityEmailEzineSettingsForm(h, r); return;
				case "ezineEmailSettings": a.ezineEmailSettings(h, r); return;

				// ---------------- ezines ----------------
				case "EnterAffinityEzines": a.DisplayMenuOfAffinityEzines(false, false, h, r); return;
				case "EnterAffinityEzine": a.EnterAffinityEzine(sArg, false, h, r); return;
				case "CreateAffinityEzine": a.DisplayCreateAffinityEzineForm(h, r); return;
				case "createAffinityEzine": a.CreateAffinityEzine(h, r); return;
				case "DeleteAffinityEzine":
					if (sArg.Length > 0) a.DisplayDeleteAffinityEzineAreYouSureForm(sArg, h, r);
					else a.DisplayDeleteAffinityEzineMenu(h, r);
					return;
				case "deleteAffinityEzine": a.DeleteAffinityEzine(h, r); return;
				case "RenameAffinityEzine":
					if (sArg.Length > 0) a.DisplayRenameAffinityEzineForm(sArg, h, r);
					else a.DisplayRenameAffinityEzineMenu(h, r);
					return;
				case "renameAffinityEzine": a.RenameAffinityEzine(h, r); return;
				case "ListEzineContents": a.ViewEzineTableOfContents(false, false, h, r); return;
				case "SortEzineByDate": a.SortEzineByDate(a.GetIDofCurrentEzine(h, r), false, h, r); return;
				case "SortEzineByAuthor": a.SortEzineByAuthor(a.GetIDofCurrentEzine(h, r), false, h, r); return;
				case "SearchEzine": a.DisplaySearchAffinityEzineForm(false, h, r); return;
				case "searchEzine": a.SearchAffinityEzine(false, h, r); return;
				case "UploadToEzine":
					if (sArg.Length > 0) a.DisplayUploadToEzineFolderForm(sArg, false, h, r);
					else a.DisplayUploadToEzineMenu(false, h, r);
					return;
				case "uploadToEzineFolder": a.UploadToEzineFolder(false, h, r); return;
				case "UploadToNewEzineFolder": a.DisplayUploadToNewEzineFolderForm(false, h, r); return;
				case "uploadToNewEzineFolder": a.UploadToNewEzineFolder(false, h, r); return;
				case "UploadToNewEzineSubfolder": a.DisplayUploadToNewEzineSubfolderForm(sArg, false, h, r); return;
				case "EditEzineIssue": a.DisplayEditEzineIssueForm(sArg, false, h, r); return;
				case "editEzineIssue": a.EditEzineIssue(false, h, r); return;
				case "DeleteEzineIssue": a.DisplayDeleteEzineIssueAreYouSureForm(sArg, false, h, r); return;
				case "deleteEzineIssue": a.DeleteEzineIssue(false, h, r); return;
				case "DeleteEzineFolder": a.DisplayDeleteEzineFolderAreYouSureForm(sArg, false, h, r); return;
				case "deleteEzineFolder": a.DeleteEzineFolder(false, h, r); return;
				// Sending to some or to all recipients uses one form; the second argument is true
				// only for all.
				case "SendToSomeEzineIssue": a.DisplaySendEzineViaEmailForm(sArg, false, false, h, r); return;
				case "SendToAllEzineIssue": a.DisplaySendEzineViaEmailForm(sArg, true, false, h, r); return;
				case "sendEzineToAffinityGroup": a.SendEzineToAffinityGroup(false, h, r); return;
				// Unlike every other case, this one hands over the whole command, so the handler
				// receives "EzineDownload.<ID>" with its name and period intact.
				case "EzineDownload": a.DownloadSpecificDocumentFromEzine(sCommand, h, r); return;
			}

			// commands whose IDs follow the name without a period
			if (sCommand.StartsWith("LibraryDownload"))
			{
				// "LibraryDownload" is 15 characters long, so "LibraryDownload7" passes "7". With
				// a period, as in "LibraryDownload.7", the name matched no case above and the
				// handler receives ".7".
				a.DownloadSpecificDocumentFromLibrary(sCommand.Substring(15), h, r);
				return;
			}
			if (sCommand.StartsWith("ViewLibraryFolder") || sCommand.StartsWith("ViewEzineFolder"))
			{
				// "ViewLibraryFolder<LibraryID>.<FolderID>.<PostID>", likewise for ezines
				bool bLibrary = sCommand.StartsWith("ViewLibraryFolder");
				// The two prefixes are 17 and 15 characters long. "ViewLibraryFolder3.4.5" views
				// library 3, folder 4, bookmark 5, while "ViewEzineFolder3" passes -1 for both the
				// folder and the bookmark. Every part that is present must be numeric.
				string[] ids = sCommand.Substring(bLibrary ? 17 : 15).Split('.');
				int iFolderID = (ids.Length > 1) ? Convert.ToInt32(ids[1]) : -1;
				int iBookmarkID = (ids.Length > 2) ? Convert.ToInt32(ids[2]) : -1;
				if (bLibrary) a.ViewLibraryFolder(Convert.ToInt32(ids[0]), iFolderID, iBookmarkID, false, h, r);
				else a.ViewEzineFolder(Convert.ToInt32(ids[0]), iFolderID, iBookmarkID, false, h, r);
				return;
			}
			// Any command beginning with "Chat", whatever follows, goes to a new SerfChat. Only
			// the user hash and the response list reach it, not the command text.
			if (sCommand.StartsWith("Chat"))
			{
				new SerfChat().chat(h, r);
				return;
			}
			// This is reached only when nothing above matched; this method has then written
			// nothing to the response list.
			bHandled = false;
		}
	}
}
