/*
 * Exercises the affinity pages over HTTP by fetching each page, pulling link commands, option
 * values and checkbox names out of its HTML with regular expressions, and posting forms back.
 * NewCluster builds a fresh owner, course, role and group from a tag, so user names and titles
 * stay distinct across tests; each test then drives the four browsers it returns. Group-scoped
 * pages act on the group the browser last entered, so the tests open EnterAffinity.<id> before
 * using a group's forum, library or management pages. Mail is checked by reading the SMTP log file
 * under the run folder.
 */
using System.Text.RegularExpressions;

namespace Serf.Tests;

// Affinity clusters, groups, forums, libraries, e-mail, ezines and chat, through the program's own pages: SerfAdmin
// makes an author (an instructor who owns the cluster) and two students on the author's course, creates the cluster
// and a role "Member"; the author sets the cluster in the course's style, creates a group and gives one student the
// Member role; the other student belongs to no group.
[Collection("Serf")]
public class AffinityTests(SerfSite site)
{
	/// <summary>
	/// Four browsers, each logged on as a different user. GroupID is the number taken from the
	/// group's EnterAffinity link, and MemberEmail is the address the member registered.
	/// MemberEmail serves both as a checkbox name on the e-mail forms and as the text looked for in
	/// the mail log.
	/// </summary>
	record Cluster(HttpClient Admin, HttpClient Author, HttpClient Member, HttpClient Outsider, string GroupID, string MemberEmail);

	/// <summary>
	/// The failure message carries the page's whole text, so a failed check shows what the server
	/// actually returned.
	/// </summary>
	static void Shows(string text, string page) => Assert.True(Text(page).Contains(text), "no " + text + " in\n" + Text(page));
	/// <summary>
	/// Checks against Text(page), the same view Shows uses, so the two helpers agree on what counts
	/// as shown.
	/// </summary>
	static void ShowsNot(string text, string page) => Assert.DoesNotContain(text, Text(page));

	// posts the page's multipart form for `action` with one file, as a browser does (each part with its content type)
	static async Task<string> Upload(HttpClient browser, string page, string action, string fileField, string fileName, byte[] file, params (string, string)[] fields)
	{
		// The ordinary fields come first as string parts, built by Fields from the page and the
		// extra pairs. The file boxes are appended after them.
		var content = new MultipartFormDataContent();
		foreach (var (name, value) in Fields(page, action, fields))
			content.Add(new StringContent(value), name);
		// a browser sends every file box of the form, the empty ones with no name and no bytes
		string form = Regex.Match(page, "<form[^>]*action=\"[^\"]*\\?" + Regex.Escape(action) + "\".*?</form>", RegexOptions.Singleline).Value;
		// The pattern expects name to come before type in the file input, so boxes written in
		// another attribute order are skipped. When fileField is "" (the folder rename below), no
		// box is chosen and every file part goes out empty.
		foreach (Match box in Regex.Matches(form, "<input name=\"([^\"]*)\" type=\"file\""))
		{
			// Only the box whose name equals fileField receives the bytes and file name; the other
			// boxes get an empty body and an empty quoted file name.
			bool chosen = box.Groups[1].Value == fileField;
			var part = new ByteArrayContent(chosen ? file : []);
			// Name and FileName are wrapped in quotes by hand, so the header carries them quoted
			// even when the file name is empty.
			part.Headers.ContentDisposition = new("form-data") { Name = "\"" + box.Groups[1].Value + "\"", FileName = "\"" + (chosen ? fileName : "") + "\"" };
			// The content type is taken from the extension: .html gives text/html, .txt gives
			// text/plain, and anything else, including every unchosen box, is sent as
			// application/octet-stream.
			part.Headers.ContentType = new(chosen && fileName.EndsWith(".html") ? "text/html" : chosen && fileName.EndsWith(".txt") ? "text/plain" : "application/octet-stream");
			content.Add(part);
		}
		// The body is read whatever the response status, so a server error page comes back as
		// text, and the test's later Shows checks are what catch it.
		return await (await browser.PostAsync("Default.aspx?" + action, content)).Content.ReadAsStringAsync();
	}

	// the command of the page's link whose text begins with `text`
	static string Href(string page, string text)
	{
		// Captures the query after Default.aspx? up to a quote or a #. The link text must follow
		// the tag's closing > after optional whitespace only, so text wrapped in another element
		// does not match. Because the text is a prefix, "Forum af3" also matches a link reading
		// "Forum af3 Shaping".
		string command = Regex.Match(page, "href=\"[^\"]*Default\\.aspx\\?([^\"#]*)[^\"]*\"[^>]*>\\s*" + Regex.Escape(text)).Groups[1].Value;
		// An empty capture means no link matched; the assertion stops the test there instead of
		// requesting a bare Default.aspx? later.
		Assert.True(command.Length > 0, "no link " + text + " in\n" + Text(page));
		return command;
	}

	// follows the page's link whose text begins with `text`
	static Task<string> Follow(HttpClient browser, string page, string text) => browser.GetStringAsync("Default.aspx?" + Href(page, text));

	// the number after `command` in the page's first link to it ("EnterAffinity.12" gives 12)
	static string LinkID(string page, string command) => Regex.Match(page, "Default\\.aspx\\?" + Regex.Escape(command) + "(\\d+)").Groups[1].Value;

	// the name of the privilege box whose label begins with `label`
	static string Privilege(string page, string label) =>
		Regex.Match(page, "name=\"(\\d+)\" value=\"Yes\">\\s*</td>\\s*<td[^>]*>\\s*" + Regex.Escape(label)).Groups[1].Value;

	/// <summary>
	/// The labels are looked up one by one with Privilege when the role is given its privileges,
	/// and their count is the number the server must report as assigned. None of them is a
	/// management privilege, which the refusal test relies on when the member is denied uploads and
	/// edits.
	/// </summary>
	static readonly string[] MemberPrivileges = ["Begin topic in affinity discussion", "Respond to topic in affinity discussion",
		"List topics in affinity discussion", "Read topic in affinity discussion", "Search affinity discussions", "List contents of library",
		"Download document from library", "Search affinity libraries", "List contents of ezine", "Download document from ezine", "View affinity email grid"];

	// sets up the cluster "Cluster <tag>" with the group "Group <tag>" as described at the top
	async Task<Cluster> NewCluster(string tag)
	{
		// SerfAdmin logs on and creates the users, parts and course; the same browser later
		// creates the role.
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		// The user names are the tag plus a, m or o, so "af1" gives af1a, af1m and af1o. The last
		// names A, M or O plus the tag make each option label unique, for example "Aaf1, Ann".
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Ann"), ("LastName", "A" + tag), ("SerfName", tag + "a"), ("Password", "pw"), ("Token", ""));
		await SerfSite.Post(admin, "createStudent", ("FirstName", "Mem"), ("LastName", "M" + tag), ("SerfName", tag + "m"), ("Password", "pw"), ("Token", ""));
		await SerfSite.Post(admin, "createStudent", ("FirstName", "Out"), ("LastName", "O" + tag), ("SerfName", tag + "o"), ("Password", "pw"), ("Token", ""));
		// The instructor's label in the owner and instructor lists has the form "Last, First".
		string owner = "A" + tag + ", Ann";
		string cluster = await admin.GetStringAsync("Default.aspx?CreateAffinityCluster");
		Shows("Affinity Cluster Created", await Submit(admin, cluster, "createAffinityCluster", ("Title", "Cluster " + tag), ("OwnerID", Option(cluster, "OwnerID", owner))));
		// Style, roster and syllabus are created before the course because the course form picks
		// each of them by its title.
		foreach (string part in new[] { "Style", "Roster", "Syllabus" })
		{
			string form = await admin.GetStringAsync("Default.aspx?Create" + part);
			await Submit(admin, form, "create" + part, ("OwnerID", Option(form, "OwnerID", owner)), ("Title", part + " " + tag));
		}
		string course = await admin.GetStringAsync("Default.aspx?CreateCourse");
		Shows("New Course Created", await Submit(admin, course, "createCourse", ("Prefix", "AFF"), ("Suffix", tag), ("Section", "1"), ("Term", "F26"),
			("Title", "Gardening " + tag), ("Instructor", Option(course, "Instructor", owner)), ("Roster", Option(course, "Roster", "Roster " + tag)),
			("Syllabus", Option(course, "Syllabus", "Syllabus " + tag)), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "0"), ("Style", Option(course, "Style", "Style " + tag))));
		// Both students are added, so the member and the outsider are on the course, though only
		// the member is later given a role in the group.
		foreach (string student in new[] { "M" + tag + ", Mem", "O" + tag + ", Out" })
		{
			string roster = await admin.GetStringAsync("Default.aspx?AddStudentToRoster");
			Shows("Student Added to Roster", await Submit(admin, roster, "addStudentToRoster", ("UserID", Option(roster, "UserID", student))));
		}

		// the author picks the cluster in the affinity section of the course's style
		var author = site.NewBrowser();
		// LogOn returns the home page, which is the starting point for following the author's menu
		// links.
		string home = await SerfSite.LogOn(author, tag + "a", "pw");
		string style = await Follow(author, home, "Edit Style");
		Shows("Style Changed", await Submit(author, style, "editStyle", ("AffinityCluster", Option(style, "AffinityCluster", "Cluster " + tag))));
		// The author registers an address through the home page's Register E-mail link.
		await Submit(author, await Follow(author, home, "Register E-mail"), "registerEmail", ("Email", tag + "a@example.org"));

		// SerfAdmin adds the role Member to the cluster and gives it privileges
		string roles = await Follow(admin, await admin.GetStringAsync("Default.aspx?AffinityClusters"), "Affinity Roles");
		Shows("Affinity Role Created", await Submit(admin, await Follow(admin, roles, "Create a New Role"), "createAffinityRole", ("Title", "Member")));
		// Giving privileges takes two posts: the first picks the role by its label, and the second
		// sends the checkboxes on the form that comes back.
		string pick = await admin.GetStringAsync("Default.aspx?GiveAffinityRolePrivileges");
		string give = await Submit(admin, pick, "GiveSpecificAffinityRolePrivileges", ("AffinityRoleID", Option(pick, "AffinityRoleID", "Member")));
		// Each label is turned into its checkbox name and sent as "Yes". The expected count is the
		// array length, so a label that Privilege cannot find lowers the server's count and fails
		// this check.
		Shows("Number of privileges assigned: " + MemberPrivileges.Length,
			await Submit(admin, give, "giveSpecificAffinityRolePrivileges", [.. MemberPrivileges.Select(p => (Privilege(give, p), "Yes"))]));

		// the author creates the group, enters it and gives the member the role Member
		string manage = await Follow(author, home, "Affinities");
		// The confirmation page carries the new group's EnterAffinity link, which gives its ID.
		string created = await Submit(author, await Follow(author, manage, "Create a Group"), "createAffinity", ("Title", "Group " + tag));
		Shows("Affinity Created", created);
		string groupID = LinkID(created, "EnterAffinity.");
		// The author enters the group before AssignAffinityRoles so that roles are assigned in
		// this group.
		Shows("Welcome to the Group Named \"Group " + tag + "\"", await author.GetStringAsync("Default.aspx?EnterAffinity." + groupID));
		string assign = await author.GetStringAsync("Default.aspx?AssignAffinityRoles");
		// Finds the member's row by "--" plus the user name ending a cell, then the first
		// cbr.<userID>. checkbox after it. Singleline lets the lazy .*? cross line breaks, and
		// being lazy it stops at the member's own first checkbox.
		string memberID = Regex.Match(assign, "--" + tag + "m\\s*</td>.*?name=\"cbr\\.(\\d+)\\.", RegexOptions.Singleline).Groups[1].Value;
		// The checkbox name combines the member's user ID with the Member role's ID, which is read
		// from the role list on the pick page fetched earlier.
		Shows("Number of New Roles Assigned: 1", await Submit(author, assign, "AssignAffinityRolesToUsers", ("cbr." + memberID + "." + Option(pick, "AffinityRoleID", "Member"), "Yes")));

		// the member registers an e-mail address and enters the group from the control panel
		var member = site.NewBrowser();
		// The member's address is built from the tag, so each test's mail can be told apart in the
		// shared log.
		string memberHome = await SerfSite.LogOn(member, tag + "m", "pw"), email = tag + "m@example.org";
		// On the student's page the e-mail form is reached through the Panel Register link.
		await Submit(member, await Follow(member, memberHome, "Panel Register"), "registerEmail", ("Email", email));
		// The member's Affinities link opens straight onto the group's welcome, which the test
		// checks before going on.
		Shows("Welcome to the Group Named \"Group " + tag + "\"", await Follow(member, memberHome, "Affinities"));
		var outsider = site.NewBrowser();
		// The outsider logs on but is given no role in any group.
		await SerfSite.LogOn(outsider, tag + "o", "pw");
		return new Cluster(admin, author, member, outsider, groupID, email);
	}

	// the author follows `link` of the group management menu and posts its form to `action` with the title given
	static async Task<string> Create(HttpClient author, string link, string action, string title) =>
		await Submit(author, await Follow(author, await author.GetStringAsync("Default.aspx?ManageAffinity"), link), action, ("Title", title));

	// the message that the local SMTP server logged (RUN/logs/smtp.log) with `text` in it, waiting up to 10 s; "" if none
	async Task<string> Mailed(string text)
	{
		// Up to 20 reads with 500 ms delays between them, about 10 s in all. The delay sits in the
		// loop's iterator, so it runs only after a read that found nothing.
		for (int i = 0; i < 20; i++, await Task.Delay(500))
		{
			// The whole log is read again on each try, so messages written since the last read are
			// seen. Splitting on the end marker gives one chunk per message, and FirstOrDefault
			// yields null when no chunk contains the text.
			string message = File.ReadAllText(Path.Combine(site.RunFolder, "logs", "smtp.log")).Split("END MESSAGE").FirstOrDefault(m => m.Contains(text));
			if (message != null)
				return message;
		}
		return "";
	}

	/// <summary>
	/// Creates a menu bar and a banner item in the syllabus editor, renames the cluster and makes
	/// those items its defaults, then checks that a group created afterwards has both preselected
	/// on its reconfigure form.
	/// </summary>
	[Fact]
	public async Task ClusterIsCreatedAndReconfiguredWithACustomMenuBarAndBanner()
	{
		var g = await NewCluster("af1");
		Shows("Cluster af1", await g.Admin.GetStringAsync("Default.aspx?ListAffinityClusters"));

		// the author makes a menu bar and a banner in the syllabus editor
		foreach (var (category, title) in new[] { ("Student Menu bar", "Rose Bar af1"), ("Banner", "Rose Banner af1") })
		{
			// InsertEvent-1 opens the item form. The first post picks the category, and the second
			// posts the title on the form that comes back.
			string insert = await g.Author.GetStringAsync("Default.aspx?InsertEvent-1");
			await Submit(g.Author, await Submit(g.Author, insert, "createEvent", ("Category", Option(insert, "Category", category))), "insertItem", ("Title", title));
		}

		// SerfAdmin renames the cluster and makes them its defaults, which a group created afterwards takes
		string pick = await Follow(g.Admin, await g.Admin.GetStringAsync("Default.aspx?AffinityClusters"), "Reconfigure an Affinity Cluster");
		// Reconfiguring takes two posts: pick the cluster by its title, then submit the settings
		// form returned.
		string form = await Submit(g.Admin, pick, "reconfigureSpecificAffinityCluster", ("AffinityClusterID", Option(pick, "AffinityClusterID", "Cluster af1")));
		// Finds the option labelled "Item <n>: <title>" after the select with the given name;
		// Singleline lets the match run from the select across lines to its options.
		string ItemOption(string page, string name, string title) => Regex.Match(page, "name=\"" + name + "\".*?<option value=\"(\\d+)\">Item \\d+: " + title, RegexOptions.Singleline).Groups[1].Value;
		Shows("Affinity Cluster Reconfigured", await Submit(g.Admin, form, "reconfigureAffinityCluster", ("Title", "Cluster af1 Roses"),
			("CustomMenuBar", ItemOption(form, "CustomMenuBar", "Rose Bar af1")), ("CustomBanner", ItemOption(form, "CustomBanner", "Rose Banner af1"))));
		Shows("Cluster af1 Roses", await g.Admin.GetStringAsync("Default.aspx?ListAffinityClusters"));
		// The author's management page names the cluster, so the rename reaches the author's side
		// as well.
		Shows("cluster named Cluster af1 Roses", await g.Author.GetStringAsync("Default.aspx?ManageAffinity"));
		// The group is created after the reconfigure, so it should take the new defaults.
		string group = LinkID(await Create(g.Author, "Create a Group", "createAffinity", "Group af1 Climbers"), "EnterAffinity.");
		string reconfigure = await Submit(g.Author, await g.Author.GetStringAsync("Default.aspx?ReconfigureAffinity"), "reconfigureSpecificAffinity", ("AffinityID", group));
		// Whitespace is collapsed first because . does not cross line breaks without Singleline,
		// and the select name and its selected option sit on different lines.
		Assert.Matches("name=\"CustomMenuBar\".*?selected>Item \\d+: Rose Bar af1", Regex.Replace(reconfigure, "\\s+", " "));
		Assert.Matches("name=\"CustomBanner\".*?selected>Item \\d+: Rose Banner af1", Regex.Replace(reconfigure, "\\s+", " "));
	}

	/// <summary>
	/// Checks the role list, that the member's role grants the group's services but not its
	/// management, and that the outsider has no group until the author gives the whole roster the
	/// Reader role.
	/// </summary>
	[Fact]
	public async Task MemberEntersTheGroupAndTheWholeRosterOnceReconfigured()
	{
		var g = await NewCluster("af2");
		string roles = await g.Admin.GetStringAsync("Default.aspx?ListAffinityRoles");
		foreach (string role in new[] { "Administrator", "Moderator", "Author", "Reader", "Member" })
			Shows(role, roles);
		// the member's role shows the group's services but not its management; one without a role finds no group
		string group = await Follow(g.Member, await SerfSite.LogOn(g.Member, "af2m", "pw"), "Affinities");
		Shows("Welcome to the Group Named \"Group af2\"", group);
		Shows("Enter a Discussion", group);
		ShowsNot("Group Management", group);
		Shows("does not have any groups that you can", await Follow(g.Outsider, await SerfSite.LogOn(g.Outsider, "af2o", "pw"), "Affinities"));

		// the author reconfigures the group to give everyone on the roster the role Reader: the other student enters too
		string pick = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?ManageAffinity"), "Reconfigure a Group");
		string form = await Submit(g.Author, pick, "reconfigureSpecificAffinity", ("AffinityID", g.GroupID));
		// Finds the cbr checkbox whose label cell begins with Reader on the group's reconfigure
		// form; posting it as "Yes" gives that role to the roster.
		string reader = Regex.Match(form, "name=\"(cbr\\.\\d+)\" value=\"Yes\"[^>]*>\\s*</td>\\s*<td[^>]*>\\s*Reader").Groups[1].Value;
		Shows("Affinity Reconfigured", await Submit(g.Author, form, "reconfigureAffinity", (reader, "Yes")));
		Shows("Welcome to the Group Named \"Group af2\"", await Follow(g.Outsider, await SerfSite.LogOn(g.Outsider, "af2o", "pw"), "Affinities"));
	}

	/// <summary>
	/// Walks a forum through posting, replying, reading, searching, renaming and deleting, with the
	/// member and the author taking turns.
	/// </summary>
	[Fact]
	public async Task ForumTopicIsPostedRepliedReadSearchedRenamedAndDeleted()
	{
		var g = await NewCluster("af3");
		string manage = await g.Author.GetStringAsync("Default.aspx?ManageAffinity");
		// The discussion is created in the group the author entered during setup.
		Shows("New Discussion Forum Created", await Create(g.Author, "Create a Discussion", "createAffinityDiscussion", "Forum af3"));

		// the member starts a topic in the group's only forum (which opens at once), the author replies, the member reads the reply
		string forum = await g.Member.GetStringAsync("Default.aspx?EnterAffinityDiscussions");
		Shows("Discussion: Forum af3", forum);
		// The topic list shows the title followed by the poster's first and last name.
		Shows("When to prune roses? Mem Maf3", await Submit(g.Member, await Follow(g.Member, forum, "Start a New Topic"), "createAffinityForumThread",
			("Title", "When to prune roses?"), ("Text", "Late winter, before buds break.")));
		// The author enters the group again before opening its discussions.
		await g.Author.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID);
		string topic = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?EnterAffinityDiscussions"), "When to prune roses?");
		await Submit(g.Author, await Follow(g.Author, topic, "Reply"), "respondToForum", ("Text", "Also remove dead canes."));
		Shows("Also remove dead canes.", await Follow(g.Member, await g.Member.GetStringAsync("Default.aspx?ListDiscussionTopics"), "When to prune roses?"));

		// The search form is fetched once and posted twice, once with a word from the reply and
		// once with a word that appears nowhere.
		string search = await Follow(g.Member, forum, "Search the Discussion");
		Shows("Printed below are your search results", await Submit(g.Member, search, "searchDiscussion", ("Keyword", "canes")));
		Shows("No messages matched", await Submit(g.Member, search, "searchDiscussion", ("Keyword", "tulips")));

		// the author renames the forum, deletes the thread, then the forum
		string rename = await Follow(g.Author, await Follow(g.Author, manage, "Rename a Discussion"), "Forum af3");
		await Submit(g.Author, rename, "renameAffinityDiscussion", ("Title", "Forum af3 Shaping"));
		Shows("Forum af3 Shaping", await g.Member.GetStringAsync("Default.aspx?EnterAffinityDiscussions"));
		// The topic page is fetched again after the rename before its delete link is followed.
		topic = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?EnterAffinityDiscussions"), "When to prune roses?");
		await Submit(g.Author, await Follow(g.Author, topic, "Delete Entire Thread"), "deleteThreadedForumMessage");
		ShowsNot("When to prune roses?", await g.Member.GetStringAsync("Default.aspx?ListDiscussionTopics"));
		// The forum is found by its new name, and the final check's prefix "Forum af3" covers both
		// the old name and the new.
		await Submit(g.Author, await Follow(g.Author, await Follow(g.Author, manage, "Delete a Discussion"), "Forum af3 Shaping"), "deleteThreadedDiscussionForum");
		ShowsNot("Forum af3", await g.Member.GetStringAsync("Default.aspx?EnterAffinityDiscussions"));
	}

	/// <summary>
	/// Uploads two text files into one library folder, compares the stored files and the member's
	/// downloads with the bytes sent, searches, deletes one holding with its file, and renames the
	/// folder.
	/// </summary>
	[Fact]
	public async Task LibraryDocumentIsUploadedToAFolderDownloadedAndFound()
	{
		var g = await NewCluster("af4");
		string created = await Create(g.Author, "Create a Library", "createAffinityLibrary", "Library af4");
		// The creation page links straight into the new library.
		string entered = await Follow(g.Author, created, "enter this library");
		byte[] guide = "Prune roses in late winter.\nFeed them in spring.\n"u8.ToArray();
		// A new folder is made and the first file uploaded through the UploadedFile box.
		string folder = await Upload(g.Author, await Follow(g.Author, entered, "Upload a New Document"), "uploadToNewLibraryFolder", "UploadedFile", "guide.txt", guide,
			("FolderName", "Guides"), ("Title", "Pruning Guide"), ("Text", "A short guide to pruning."));
		Shows("Guides Pruning Guide", folder);
		byte[] feeding = "Feed monthly."u8.ToArray();
		// "Upload Here" on the folder page adds the second file to the same folder.
		folder = await Upload(g.Author, await Follow(g.Author, folder, "Upload Here"), "uploadToLibraryFolder", "UploadedFile", "feeding.txt", feeding,
			("Title", "Feeding Schedule"), ("Text", "When to feed."));
		Shows("Guides Pruning Guide", folder);

		// each file is kept under the library's folder; the member finds it in the contents and downloads it as it was sent
		string library = Path.Combine(site.RunFolder, "site", "serflibrary", "Library" + LinkID(created, "EnterAffinityLibrary."));
		string contents = await g.Member.GetStringAsync("Default.aspx?EnterAffinityLibraries");
		Shows("Library: Library af4", contents);
		foreach (var (title, file) in new[] { ("Pruning Guide", guide), ("Feeding Schedule", feeding) })
		{
			// The stored file name is "Post" followed by whatever remains of the download command
			// once "LibraryDownload" is removed.
			Assert.Equal(file, File.ReadAllBytes(Path.Combine(library, "Post" + Href(folder, title).Replace("LibraryDownload", ""))));
			// The member opens the holding from the contents page and follows its download link,
			// and the bytes must match exactly.
			Assert.Equal(file, await g.Member.GetByteArrayAsync("Default.aspx?" + Href(await Follow(g.Member, contents, title), title)));
		}
		string search = await Follow(g.Member, contents, "Search the Library");
		Shows("Pruning Guide", await Submit(g.Member, search, "searchLibrary", ("Keyword", "pruning")));
		ShowsNot("Pruning Guide", await Submit(g.Member, search, "searchLibrary", ("Keyword", "tulips")));

		// the author deletes a holding: its file goes too
		string feedingID = Href(folder, "Feeding Schedule").Replace("LibraryDownload", "");
		// The delete form for the holding is fetched and posted; the file is then checked gone
		// from disk and the title from the member's listing.
		await Submit(g.Author, await g.Author.GetStringAsync("Default.aspx?DeleteLibraryPosting." + feedingID), "deleteLibraryPosting");
		Assert.False(File.Exists(Path.Combine(library, "Post" + feedingID)));
		ShowsNot("Feeding Schedule", await g.Member.GetStringAsync("Default.aspx?ListLibraryContents"));

		// the folder is renamed on its first holding's edit form, with no new file
		string edit = await g.Author.GetStringAsync("Default.aspx?EditLibraryPosting." + Href(folder, "Pruning Guide").Replace("LibraryDownload", ""));
		// The edit form is posted with no file chosen, so every file box goes out empty and only
		// the folder name changes.
		Shows("Rose Guides Pruning Guide", await Upload(g.Author, edit, "editLibraryPosting", "", "", [], ("FolderName", "Rose Guides")));
	}

	/// <summary>
	/// Sends mail to the member and finds it in the SMTP log, then checks that each of three
	/// settings forms shows the value the author saved.
	/// </summary>
	[Fact]
	public async Task EmailGoesToSeveralMembersAndTheSettingsAreKept()
	{
		var g = await NewCluster("af5");
		string email = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID), "E-mail Services");
		string several = await Follow(g.Author, email, "Send E-mail to Many Members");
		// The recipient checkbox is named by the member's registered address.
		Shows("The message was e-mailed to 1 user", await Submit(g.Author, several, "affinityEmailSeveral", (g.MemberEmail, "Yes"), ("Subject", "Garden meeting af5"), ("Body", "Saturday at the rose garden.")));
		string mail = await Mailed("Subject: Garden meeting af5");
		Assert.Contains("Subject: Garden meeting af5", mail);
		Assert.Contains(g.MemberEmail, mail);

		// the three settings forms keep what the author chose (the discussion form has no link in this menu)
		(string link, string command, string action, string field, string value)[] settings = [
			("Privacy Settings", "AffinityHideFromEmailSettings", "affinityEmailSettings", "AffinityEmail", "1"),
			(null, "AffinityDiscussionEmailToggle", "affinityDiscussionSettings", "AffinityDiscussViaEmail", "1"),
			("Ezine Preferences", "AffinityEzineEmailSettings", "ezineEmailSettings", "EzineFormat", "2")];
		foreach (var (link, command, action, field, value) in settings)
		{
			string form = link != null ? await Follow(g.Author, email, link) : await g.Author.GetStringAsync("Default.aspx?" + command);
			await Submit(g.Author, form, action, (field, value));
			// After the post, the form is reloaded by its command, and the chosen radio must be
			// marked checked.
			Assert.Contains("name=\"" + field + "\" value=\"" + value + "\" checked", await g.Author.GetStringAsync("Default.aspx?" + command));
		}
	}

	/// <summary>
	/// Uploads an HTML issue, compares the stored and downloaded bytes, distributes it by mail,
	/// then adds a plain-text version through the edit form.
	/// </summary>
	[Fact]
	public async Task EzineIssueIsUploadedDownloadedAndSentToTheGroup()
	{
		var g = await NewCluster("af6");
		string created = await Create(g.Author, "Create an Ezine", "createAffinityEzine", "Gazette af6");
		string ezine = await Follow(g.Author, created, "enter this ezine");
		byte[] issue = "<html><body><h1>Rose Gazette</h1>Pruning season is here.</body></html>"u8.ToArray();
		// The HTML file goes through the UploadedFileHtml box, so it is sent as text/html.
		string folder = await Upload(g.Author, await Follow(g.Author, ezine, "Upload a New Issue"), "uploadToNewEzineFolder", "UploadedFileHtml", "issue.html", issue,
			("FolderName", "2026 Issues"), ("Title", "Winter Issue"), ("Text", "Pruning season."));
		Shows("2026 Issues Winter Issue", folder);

		string contents = await g.Member.GetStringAsync("Default.aspx?EnterAffinityEzines");
		Shows("Ezine: Gazette af6", contents);
		string issueID = LinkID(folder, "EzineDownload.Html.");
		// The stored issue lies under RunFolder/site/serfezine/Ezine<id>/Html/Issue<issueID>.
		Assert.Equal(issue, File.ReadAllBytes(Path.Combine(site.RunFolder, "site", "serfezine", "Ezine" + LinkID(created, "EnterAffinityEzine."), "Html", "Issue" + issueID)));
		// The member's download link is read from the member's own contents page, not from the
		// author's.
		Assert.Equal(issue, await g.Member.GetByteArrayAsync("Default.aspx?EzineDownload.Html." + LinkID(contents, "EzineDownload.Html.")));
		string send = await Follow(g.Author, folder, "Distribute");
		// the form mails the issue to the group's members with an address, all ticked
		Assert.Contains("name=\"" + g.MemberEmail + "\" value=\"Yes\" checked", send);
		Shows("The ezine issue was e-mailed to 1 user", await Submit(g.Author, send, "sendEzineToAffinityGroup", ("Subject", "Gazette af6: Winter"), ("Body", "This month's issue.")));
		string mail = await Mailed("Subject: Gazette af6: Winter");
		// The mail carries the issue's HTML body text, not only the subject and the message typed
		// on the form.
		Assert.Contains("Pruning season is here.", mail);

		// a plain-text version added later leaves the HTML version in place
		string edit = await g.Author.GetStringAsync("Default.aspx?EditEzineIssue." + issueID);
		// Only the plain-text box receives a file; the HTML box goes out empty.
		string edited = await Upload(g.Author, edit, "editEzineIssue", "UploadedFilePlainText", "issue.txt", "Pruning season is here."u8.ToArray());
		// The issue keeps its ID and its HTML download link after the edit.
		Assert.Equal(issueID, LinkID(edited, "EzineDownload.Html."));
		Assert.Contains(g.MemberEmail, mail);
	}

	/// <summary>
	/// The member saves EzineFormat 4 before the issue exists; distribution then reports 0 users
	/// and no logged message carries the subject.
	/// </summary>
	[Fact]
	public async Task EzineIsNotMailedToAMemberWhoChoseNeverSendViaEmail()
	{
		var g = await NewCluster("i20n");
		await Submit(g.Member, await g.Member.GetStringAsync("Default.aspx?AffinityEzineEmailSettings"), "ezineEmailSettings", ("EzineFormat", "4"));
		string ezine = await Follow(g.Author, await Create(g.Author, "Create an Ezine", "createAffinityEzine", "Gazette i20n"), "enter this ezine");
		string folder = await Upload(g.Author, await Follow(g.Author, ezine, "Upload a New Issue"), "uploadToNewEzineFolder", "UploadedFileHtml", "issue.html", "<p>Comets.</p>"u8.ToArray(),
			("FolderName", "Issues"), ("Title", "Spring Issue"), ("Text", "Comets."));
		Shows("The ezine issue was e-mailed to 0 users", await Submit(g.Author, await Follow(g.Author, folder, "Distribute"), "sendEzineToAffinityGroup", ("Subject", "Gazette i20n"), ("Body", "Comets.")));
		// The log is read once, without polling, which relies on mail being written to the log
		// when it is sent.
		Assert.DoesNotContain("Gazette i20n", File.ReadAllText(Path.Combine(site.RunFolder, "logs", "smtp.log")));
	}

	/// <summary>
	/// The log is read right after the post, with no wait, so the message must already be there
	/// when the response arrives.
	/// </summary>
	[Fact]
	public async Task MailIsInTheLogAsSoonAsItIsSent()
	{
		var g = await NewCluster("i20m");
		string email = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID), "E-mail Services");
		await Submit(g.Author, await Follow(g.Author, email, "Send E-mail to Many Members"), "affinityEmailSeveral", (g.MemberEmail, "Yes"), ("Subject", "Meteor night i20m"), ("Body", "Tonight."));
		Assert.Contains("Subject: Meteor night i20m", File.ReadAllText(Path.Combine(site.RunFolder, "logs", "smtp.log")));
	}

	/// <summary>
	/// The author edits the welcome text, and the member's view of the group shows it.
	/// </summary>
	[Fact]
	public async Task GroupWelcomeIsEditedAndMembersSeeIt()
	{
		var g = await NewCluster("af7");
		string pick = await Follow(g.Author, await g.Author.GetStringAsync("Default.aspx?ManageAffinity"), "Edit a Group's Welcome");
		string form = await Submit(g.Author, pick, "EditThisAffinityWelcome", ("AffinityID", g.GroupID));
		// The welcome text includes markup, and the member's page must contain that markup
		// unchanged.
		Shows("Affinity Welcome Was Updated", await Submit(g.Author, form, "editThisAffinityWelcome", ("WelcomeText", "<b>Welcome, rose lovers af7!</b>")));
		Assert.Contains("<b>Welcome, rose lovers af7!</b>", await g.Member.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID));
	}

	/// <summary>
	/// A Chat command followed by a room name opens that room, while the bare Chat command is
	/// reported as invalid.
	/// </summary>
	[Fact]
	public async Task ChatCommandOpensTheChannelsRoom()
	{
		var g = await NewCluster("af8");
		Shows("RoseGarden Chatroom", await g.Member.GetStringAsync("Default.aspx?ChatRoseGarden"));
		Shows("Chatroom Command Invalid", await g.Member.GetStringAsync("Default.aspx?Chat"));
	}

	/// <summary>
	/// Each create form is posted once with a title that already exists and once with a blank
	/// title, and each refusal message is checked.
	/// </summary>
	[Fact]
	public async Task DuplicateAndBlankTitlesAreRefused()
	{
		var g = await NewCluster("afd");
		string cluster = await g.Admin.GetStringAsync("Default.aspx?CreateAffinityCluster");
		Shows("The affinity cluster \"Cluster afd\" was not created because it already exists", await Submit(g.Admin, cluster, "createAffinityCluster", ("Title", "Cluster afd")));
		Shows("was not created because of a blank", await Submit(g.Admin, cluster, "createAffinityCluster", ("Title", "")));
		string role = await g.Admin.GetStringAsync("Default.aspx?CreateAffinityRole");
		Shows("The role \"Member\" was not created because it already exists", await Submit(g.Admin, role, "createAffinityRole", ("Title", "Member")));
		Shows("The role was not created because of a blank", await Submit(g.Admin, role, "createAffinityRole", ("Title", "")));

		Shows("The group \"Group afd\" was not created because it already exists", await Create(g.Author, "Create a Group", "createAffinity", "Group afd"));
		Shows("The group was not created because of a blank", await Create(g.Author, "Create a Group", "createAffinity", ""));
		// The group is entered before the blank discussion, library and ezine forms are posted.
		await g.Author.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID);
		Shows("A field was left blank on the forum creation form", await Create(g.Author, "Create a Discussion", "createAffinityDiscussion", ""));
		Shows("A field was left blank on the library creation form", await Create(g.Author, "Create a Library", "createAffinityLibrary", ""));
		Shows("A field was left blank on the ezine creation form", await Create(g.Author, "Create an Ezine", "createAffinityEzine", ""));
	}

	/// <summary>
	/// Builds a forum, a library holding and an ezine issue as the author, then checks that the
	/// member cannot edit them, that the outsider cannot start topics, and that the member cannot
	/// open another group's forum.
	/// </summary>
	[Fact]
	public async Task UsersWithoutThePrivilegeAreRefused()
	{
		var g = await NewCluster("afp");
		await Create(g.Author, "Create a Discussion", "createAffinityDiscussion", "Forum afp");
		string library = await Follow(g.Author, await Create(g.Author, "Create a Library", "createAffinityLibrary", "Library afp"), "enter this library");
		string folder = await Upload(g.Author, await Follow(g.Author, library, "Upload a New Document"), "uploadToNewLibraryFolder", "UploadedFile", "notes.txt", "Mulch."u8.ToArray(),
			("FolderName", "Notes"), ("Title", "Mulching"), ("Text", "Notes on mulch."));
		string ezine = await Follow(g.Author, await Create(g.Author, "Create an Ezine", "createAffinityEzine", "Gazette afp"), "enter this ezine");
		string issue = await Upload(g.Author, await Follow(g.Author, ezine, "Upload a New Issue"), "uploadToNewEzineFolder", "UploadedFilePlainText", "issue.txt", "Spring."u8.ToArray(),
			("FolderName", "Spring"), ("Title", "Spring Issue"), ("Text", "Spring."));

		// the member (a role without management privileges) sees no upload and may not edit the author's holding or issue
		Shows("Upload a New Document", library);
		string contents = await g.Member.GetStringAsync("Default.aspx?EnterAffinityLibraries");
		Shows("Mulching", contents);
		ShowsNot("Upload a New Document", contents);
		// The edit links are taken from the author's pages and requested directly by the member.
		Shows("You do not have the necessary permission to access this library holding", await g.Member.GetStringAsync("Default.aspx?EditLibraryPosting." + LinkID(folder, "EditLibraryPosting.")));
		Shows("You do not have the necessary permission to access this ezine issue", await g.Member.GetStringAsync("Default.aspx?EditEzineIssue." + LinkID(issue, "EditEzineIssue.")));

		// one who holds no role in the group, reaching it by its address, may not start a topic; the member may
		Shows("Start a New Topic", await g.Member.GetStringAsync("Default.aspx?EnterAffinityDiscussions"));
		// The outsider enters the group by its address alone and can list the forum, but is not
		// offered a new topic.
		await g.Outsider.GetStringAsync("Default.aspx?EnterAffinity." + g.GroupID);
		string forum = await g.Outsider.GetStringAsync("Default.aspx?EnterAffinityDiscussions");
		Shows("Discussion: Forum afp", forum);
		ShowsNot("Start a New Topic", forum);

		// a forum of another group is closed to the member
		string other = await Create(g.Author, "Create a Group", "createAffinity", "Group afp2");
		// The author enters the new group so that the next discussion is created there; the member
		// is still in the first group.
		await g.Author.GetStringAsync("Default.aspx?EnterAffinity." + LinkID(other, "EnterAffinity."));
		string otherForum = LinkID(await Create(g.Author, "Create a Discussion", "createAffinityDiscussion", "Forum afp2"), "EnterAffinityForum.");
		// The member asks for the other group's forum by its ID and is refused because it does not
		// belong to the member's group.
		Shows("it does not belong to the group you are in", await g.Member.GetStringAsync("Default.aspx?EnterAffinityForum." + otherForum));
	}
}
