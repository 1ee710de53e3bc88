/*
 * Exercises Serf's controls through their example page by posting forms the way a browser would.
 * Each browser keeps its own cookies and doesn't follow redirects, so a test can read a 302 and
 * its Location. A page is fetched first, and the helpers then pull its hidden fields, its button
 * names or its __doPostBack targets out of the HTML with regular expressions. Send posts them
 * back, URL-encoded or, when a file is given, as multipart. The facts then check the page text,
 * the redirect target, or what a following GET returns.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Serf.Tests;

// Serf's controls on the example page site/Controls.aspx (Controls.aspx?Name shows the control of that name), used
// as a browser uses them: the page's form posted back with its hidden fields and the pressed button, or a control's
// link (javascript:__doPostBack) followed.
[Collection("Serf")]
public class ControlsTests(SerfSite site)
{
	// a browser that sees redirects itself; Default.aspx's first request has set up the database
	async Task<HttpClient> Browser()
	{
		// Cookies carry the logon session between requests, and turning off redirects keeps the
		// 302 answers visible to the tests.
		var browser = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
		{
			BaseAddress = new Uri(site.Url),
		};
		await browser.GetStringAsync("Default.aspx");
		return browser;
	}

	async Task<HttpClient> Admin()
	{
		var browser = await Browser();
		await SerfSite.LogOn(browser, "SerfAdmin", "Serf");
		return browser;
	}

	// an instructor made by SerfAdmin (Default.aspx?createInstructor), logged on through Default.aspx
	async Task<HttpClient> Instructor(string name)
	{
		// A new admin browser is logged on for every call; the instructor is created with the
		// password "pw" and an empty Token, then logged on in a browser of its own.
		await SerfSite.Post(await Admin(), "createInstructor", ("FirstName", name), ("LastName", "Tester"), ("SerfName", name), ("Password", "pw"), ("Token", ""));
		var browser = await Browser();
		await SerfSite.LogOn(browser, name, "pw");
		return browser;
	}

	static Task<string> Page(HttpClient browser, string control) => browser.GetStringAsync("Controls.aspx?" + control);

	// posts the page's form: its hidden fields and these fields, with a file if one is given
	static Task<HttpResponseMessage> Send(HttpClient browser, string control, string page, (string, string)[] fields, (string Field, string Name, string Text)? file = null)
	{
		// Only hidden inputs written with type before name and name before value are matched.
		// Their values are HTML-decoded because the page escapes them, so &amp; is posted back as
		// &. A hidden field that the caller also gives is dropped, so the caller's value wins; for
		// example, a posted __EVENTTARGET replaces the page's empty one.
		var all = Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"")
			.Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)))
			.Where(h => !fields.Any(f => f.Item1 == h.Item1)).Concat(fields).ToList();
		HttpContent content = new FormUrlEncodedContent(all.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
		// The nullable tuple deconstructs only when a file is given; otherwise the URL-encoded
		// content built above is sent.
		if (file is var (field, name, text))
		{
			var multipart = new MultipartFormDataContent();
			// Multipart content is built from scratch, so every field, hidden and given, is added
			// again as a string part before the file.
			foreach (var (key, value) in all) multipart.Add(new StringContent(value), key);
			var part = new ByteArrayContent(Encoding.UTF8.GetBytes(text));
			part.Headers.ContentType = new(name.EndsWith(".html") ? "text/html" : "text/plain"); // as a browser types the file
			multipart.Add(part, field, name);
			content = multipart;
		}
		return browser.PostAsync("Controls.aspx?" + control, content);
	}

	// the name of the control's button for a command ("ctl04:changePassword")
	static string Button(string page, string command) =>
		Regex.Match(page, "name=\"(ctl\\d+:" + Regex.Escape(command) + "[^\"]*)\"").Groups[1].Value;

	/// <summary>
	/// The button's name, sent with the value "x", is added after the caller's fields; the response
	/// body is returned whatever its status.
	/// </summary>
	static async Task<string> Press(HttpClient browser, string control, string page, string command, params (string, string)[] fields) =>
		await (await Send(browser, control, page, [.. fields, (Button(page, command), "x")])).Content.ReadAsStringAsync();

	static async Task<string> Upload(HttpClient browser, string control, string page, string command, (string, string, string) file, params (string, string)[] fields) =>
		await (await Send(browser, control, page, [.. fields, (Button(page, command), "x")], file)).Content.ReadAsStringAsync();

	// follows a control's link javascript:__doPostBack('ctl11','argument'), or the first 'argument...' for an argument ending in "."
	static async Task<string> Follow(HttpClient browser, string control, string page, string argument)
	{
		// For "RespondToForum." the pattern accepts any characters up to the closing quote, so it
		// matches the first link such as 'RespondToForum.7'. For any other argument it must match
		// exactly, and with no match both event fields are sent empty.
		var link = Regex.Match(page, "__doPostBack\\('(ctl\\d+)','(" + Regex.Escape(argument) + (argument.EndsWith('.') ? "[^']*" : "") + ")'\\)");
		// The page's own __EVENTTARGET and __EVENTARGUMENT hidden fields are replaced by these two
		// values in Send.
		return await (await Send(browser, control, page, [("__EVENTTARGET", link.Groups[1].Value), ("__EVENTARGUMENT", link.Groups[2].Value)])).Content.ReadAsStringAsync();
	}

	// sends the control one of its link commands, as its links do ("To New Parent Folder" sends UploadToNewLibraryFolder)
	static async Task<string> PostBack(HttpClient browser, string control, string page, string argument)
	{
		// The first postback target on the page is taken whichever link it belongs to, and the
		// argument is sent as given rather than read from a link.
		string target = Regex.Match(page, "__doPostBack\\('(ctl\\d+)'").Groups[1].Value;
		return await (await Send(browser, control, page, [("__EVENTTARGET", target), ("__EVENTARGUMENT", argument)])).Content.ReadAsStringAsync();
	}

	/// <summary>
	/// The result is null when the answer carries no Location header.
	/// </summary>
	static string Location(HttpResponseMessage answer) => answer.Headers.Location?.OriginalString;

	[Fact]
	public async Task LogonControlLogsOnAndSendsToTheMembersPage()
	{
		var browser = await Browser();
		string page = await Page(browser, "Logon");
		// The Logon button is posted with the value "Logon" together with the name and password
		// fields.
		var answer = await Send(browser, "Logon", page, [("Name", "SerfAdmin"), ("Password", "Serf"), (Button(page, "HomePage"), "Logon")]);
		Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
		Assert.Equal("/Controls.aspx?Members", Location(answer));
		Assert.Contains("Members only.", await Page(browser, "Members"));
	}

	[Fact]
	public async Task LogoutControlLogsOutAndSendsToTheLogonPage()
	{
		var browser = await Instructor("ctlout");
		Assert.Contains("Members only.", await Page(browser, "Members"));
		// Fetching the Logout page alone must leave the session logged on; only posting its button
		// logs out.
		string page = await Page(browser, "Logout");
		Assert.Contains("Members only.", await Page(browser, "Members"));
		var answer = await Send(browser, "Logout", page, [(Button(page, "logout"), "Log Out")]);
		Assert.Equal("/Controls.aspx?Logon", Location(answer));
		// After logout the same cookies no longer reach Members, and the site redirects to Logon.
		Assert.Equal("/Controls.aspx?Logon", Location(await browser.GetAsync("Controls.aspx?Members")));
	}

	[Fact]
	public async Task PasswordControlChangesThePassword()
	{
		var browser = await Instructor("ctlpass");
		string html = await Press(browser, "Password", await Page(browser, "Password"), "changePassword", ("Password1", "new"), ("Password2", "new"));
		Assert.Contains("Password Changed", html);
		// Fresh browsers log on with each password: the old one must now be refused and the new
		// one accepted.
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(await Browser(), "ctlpass", "pw"));
		Assert.DoesNotContain("Logon Not Recognized", await SerfSite.LogOn(await Browser(), "ctlpass", "new"));
	}

	[Fact]
	public async Task GetEmailControlRegistersTheAddress()
	{
		var browser = await Instructor("ctlmail");
		string html = await Press(browser, "GetEmail", await Page(browser, "GetEmail"), "registerEmail", ("Email", "ctlmail@example.com"));
		Assert.Contains("E-mail Registered", html);
	}

	[Fact]
	public async Task EmailGridControlListsTheRosterOfItsCourseWithMailtoLinks()
	{
		var admin = await Admin();
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Grid"), ("LastName", "Teacher"), ("SerfName", "ctlgridi"), ("Password", "pw"), ("Token", ""));
		await SerfSite.Post(admin, "createStudent", ("FirstName", "Gina"), ("LastName", "Gridley"), ("SerfName", "ctlgrids"), ("Password", "pw"), ("Token", "ctlgridticket"));
		// The instructor's user ID is read from the option labelled "Teacher, Grid" on the
		// CreateRoster form.
		string instructor = Regex.Match(await admin.GetStringAsync("Default.aspx?CreateRoster"), "<option value=\"(\\d+)\">Teacher, Grid").Groups[1].Value;
		await SerfSite.Post(admin, "createRoster", ("OwnerID", instructor), ("Title", "CtlGridRoster"));
		// The new roster's ID is taken from the CreateCourse form's roster options by its title.
		string roster = Regex.Match(await admin.GetStringAsync("Default.aspx?CreateCourse"), "<option value=\"(\\d+)\">CtlGridRoster").Groups[1].Value;
		await SerfSite.Post(admin, "createCourse", ("Prefix", "GRD"), ("Suffix", "101"), ("Section", "1"), ("Term", "F26"), ("Title", "Grid"),
			("Instructor", instructor), ("Roster", roster), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "0"), ("Style", "0"));
		var teacher = await Browser();
		await SerfSite.LogOn(teacher, "ctlgridi", "pw");
		// The instructor adds the student by name and a ticket equal to the Token the student was
		// created with.
		Assert.Contains("Student Added to Roster", await SerfSite.Post(teacher, "createAddStudentToRoster", ("FirstName", "Gina"), ("LastName", "Gridley"), ("Ticket", "ctlgridticket")));
		var student = await Browser();
		await SerfSite.LogOn(student, "ctlgrids", "pw");
		// The student registers an address so that the grid has one to show for that roster entry.
		await Press(student, "GetEmail", await Page(student, "GetEmail"), "registerEmail", ("Email", "gina@example.com"));

		// the grid shows the course that the page names, not the viewer's own course
		string course = Regex.Match(await Page(teacher, "Switcher"), "switchCourse\\.(\\d+)\">GRD-101-1-F26").Groups[1].Value;
		// A different instructor, newly made, asks for the grid with the Course parameter set to
		// the course ID read from the teacher's switcher.
		string html = await Page(await Instructor("ctlgridv"), "EmailGrid&Course=" + course);
		Assert.Matches("href=\"mailto:gina@example.com\"[^>]*>Gridley, Gina", html);
	}

	[Fact]
	public async Task SwitcherControlListsTheCoursesAndItsLinkSwitches()
	{
		var admin = await Admin();
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Switch"), ("LastName", "Teacher"), ("SerfName", "ctlswitch"), ("Password", "pw"), ("Token", ""));
		// The instructor's user ID is read from the CreateCourse form's instructor options, and
		// both courses share it.
		string instructor = Regex.Match(await admin.GetStringAsync("Default.aspx?CreateCourse"), "<option value=\"(\\d+)\">Teacher, Switch").Groups[1].Value;
		foreach (string suffix in new[] { "201", "202" })
			await SerfSite.Post(admin, "createCourse", ("Prefix", "SWI"), ("Suffix", suffix), ("Section", "1"), ("Term", "F26"), ("Title", "Switching"),
				("Instructor", instructor), ("Roster", "0"), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "0"), ("Style", "0"));
		var browser = await Browser();
		await SerfSite.LogOn(browser, "ctlswitch", "pw");

		string page = await Page(browser, "Switcher");
		Assert.Contains("SWI-201-1-F26: Switching</a>", page);
		// The switcher's link for the second course is followed as a plain GET.
		string link = Regex.Match(page, "href=\"([^\"]+)\">SWI-202-1-F26: Switching</a>").Groups[1].Value;
		string html = await browser.GetStringAsync(link);
		Assert.Contains("Courses Switched", html);
		Assert.Matches("You are now working on the course\\s*SWI-202-1-F26: Switching", html);
	}

	[Fact]
	public async Task GetLocalDriveControlSetsTheDriveThatLocalDriveShows()
	{
		var browser = await Instructor("ctldrive");
		// Only the drive is given; CDname is sent empty.
		await Press(browser, "GetLocalDrive", await Page(browser, "GetLocalDrive"), "cdInfo", ("CDdrive", "E"), ("CDname", ""));
		// The LocalDrive page shows the stored drive letter just before its form closes.
		Assert.Contains("E</form>", await Page(browser, "LocalDrive"));
	}

	[Fact]
	public async Task DiscussionForumControlStartsATopicAndTakesAReply()
	{
		var browser = await Admin();
		// Following the StartDiscussionThread postback yields the form for a new topic, which
		// Press then fills and submits.
		string page = await Follow(browser, "DiscussionForum", await Page(browser, "DiscussionForum"), "StartDiscussionThread");
		string html = await Press(browser, "DiscussionForum", page, "createAffinityForumThread", ("Title", "Control topic"), ("Text", "first words"), ("Format", "1"));
		Assert.Contains("Control topic", html);
		Assert.Contains("first words", html);
		// The reply link is found by its prefix, because its argument goes on after
		// "RespondToForum.".
		page = await Follow(browser, "DiscussionForum", html, "RespondToForum.");
		html = await Press(browser, "DiscussionForum", page, "respondToForum", ("Text", "a reply in the forum"), ("Format", "1"));
		Assert.Contains("a reply in the forum", html);
		Assert.Contains("first words", html);
	}

	[Fact]
	public async Task DiscussionForumControlsMenuPostsBackToTheControl()
	{
		var browser = await Admin();
		string page = await Page(browser, "DiscussionForum");
		// The sort command must appear as a postback and not as a Default.aspx link, and following
		// it must return the sorted view.
		Assert.DoesNotContain("Default.aspx?SortDiscussionByDate", page);
		Assert.Contains("lists the messages by date, the newest first", await Follow(browser, "DiscussionForum", page, "SortDiscussionByDate"));
	}

	[Fact]
	public async Task EzineControlUploadsAnIssueThatDownloads()
	{
		var browser = await Admin();
		await SerfSite.Post(browser, "createAffinityEzine", ("Title", "Control Ezine"));
		// The link command opens the upload form for a new folder, which the Upload call below
		// posts.
		string page = await PostBack(browser, "Ezine", await Page(browser, "Ezine"), "UploadToNewEzineFolder");
		// The file part is named issue.html, so Send labels it text/html.
		string html = await Upload(browser, "Ezine", page, "uploadToNewEzineFolder", ("UploadedFileHtml", "issue.html", "<p>the winter issue</p>"),
			("FolderName", "Winter"), ("Title", "Winter Issue"), ("Text", "about winter"), ("Format", "1"));
		Assert.Contains("Winter Issue", html);
		// The download link ends in EzineDownload.Html.<number>; the GET that follows must return
		// the uploaded bytes unchanged.
		string download = Regex.Match(html, "href=\"([^\"]+Default.aspx\\?EzineDownload.Html.\\d+)\"").Groups[1].Value;
		Assert.Equal("<p>the winter issue</p>", await browser.GetStringAsync(download));

		// a student, who holds no role in a group, is told so
		await SerfSite.Post(browser, "createStudent", ("FirstName", "ctezstu"), ("LastName", "Tester"), ("SerfName", "ctezstu"), ("Password", "pw"), ("Token", ""));
		var student = await Browser();
		await SerfSite.LogOn(student, "ctezstu", "pw");
		Assert.Contains("You do not have the privileges necessary for this operation.", await Page(student, "Ezine"));
	}

	[Fact]
	public async Task LibraryControlUploadsADocumentThatDownloads()
	{
		var browser = await Admin();
		await SerfSite.Post(browser, "createAffinityLibrary", ("Title", "Control Library"));
		// The library's upload form is opened the same way as the ezine's, with a link command
		// sent back to the control.
		string page = await PostBack(browser, "Library", await Page(browser, "Library"), "UploadToNewLibraryFolder");
		string html = await Upload(browser, "Library", page, "uploadToNewLibraryFolder", ("UploadedFile", "notes.txt", "library notes"),
			("FolderName", "Notes"), ("Title", "Library Notes"), ("Text", "about notes"), ("Format", "1"));
		Assert.Contains("Library Notes", html);
		// Downloading through the listed link must return the text file exactly as uploaded.
		string download = Regex.Match(html, "href=\"([^\"]+Default.aspx\\?LibraryDownload\\d+)\"").Groups[1].Value;
		Assert.Equal("library notes", await browser.GetStringAsync(download));
	}

	[Fact]
	public async Task SearcherControlFindsALibraryDocument()
	{
		var browser = await Admin();
		await SerfSite.Post(browser, "createAffinityLibrary", ("Title", "Searched Library"));
		string page = await PostBack(browser, "Library", await Page(browser, "Library"), "UploadToNewLibraryFolder");
		await Upload(browser, "Library", page, "uploadToNewLibraryFolder", ("UploadedFile", "wombat.txt", "wombat notes"),
			("FolderName", "Marsupials"), ("Title", "Wombat Paper"), ("Text", "about wombats"), ("Format", "1"));

		// The same admin browser searches right after the upload, and the results must list the
		// uploaded document's title.
		string html = await Press(browser, "Searcher", await Page(browser, "Searcher"), "searchLibrary", ("Keyword", "wombats"));
		Assert.Contains("Printed below are your search results", html);
		Assert.Contains("Wombat Paper", html);
	}

	[Fact]
	public async Task UploaderControlPutsAFileIntoTheUsersWebSpace()
	{
		var browser = await Instructor("ctlupload");
		string html = await Upload(browser, "Uploader", await Page(browser, "Uploader"), "websiteUpload", ("UploadedFile", "mypage.html", "<p>my own page</p>"), ("Directory", "pages"));
		Assert.Contains("File Uploaded Successfully", html);
		// The upload reply is expected to print an absolute URL under /serfweb/ ending in the
		// chosen directory and file name, and fetching it must return the file's content.
		string file = Regex.Match(html, "http://[^ <]+/serfweb/[^ <]+/pages/mypage.html").Value;
		Assert.Equal("<p>my own page</p>", await browser.GetStringAsync(file));
	}

	[Fact]
	public async Task UploaderControlTakesAPostLargerThanNginxsBuffer()
	{
		var browser = await Instructor("ctlbig");
		// A 20000-character file makes the multipart post well over 20000 bytes.
		string html = await Upload(browser, "Uploader", await Page(browser, "Uploader"), "websiteUpload", ("UploadedFile", "big.txt", new string('x', 20000)), ("Directory", "big"));
		Assert.Contains("File Uploaded Successfully", html);
	}

	// the rules the controls rest on

	[Fact]
	public async Task AuthenticatorSendsAVisitorToTheLogonPage()
	{
		// A fresh browser that has never logged on asks for Members and must get a 302 to Logon
		// with no member content in its body.
		var answer = await (await Browser()).GetAsync("Controls.aspx?Members");
		Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
		Assert.Equal("/Controls.aspx?Logon", Location(answer));
		Assert.DoesNotContain("Members only.", await answer.Content.ReadAsStringAsync());
	}

	[Fact]
	public async Task LogonControlSendsAWrongPasswordBackToTheLogonPage()
	{
		var browser = await Browser();
		string page = await Page(browser, "Logon");
		// The password differs from the real one only in case, and it must still be refused with a
		// redirect back to Logon.
		var answer = await Send(browser, "Logon", page, [("Name", "SerfAdmin"), ("Password", "serf"), (Button(page, "HomePage"), "Logon")]);
		Assert.Equal("/Controls.aspx?Logon", Location(answer));
		// The failed logon must leave the browser without a session, so Members still redirects.
		Assert.Equal("/Controls.aspx?Logon", Location(await browser.GetAsync("Controls.aspx?Members")));
	}

	[Fact]
	public async Task ControlsRefuseAVisitor()
	{
		var browser = await Browser();
		Assert.Contains("Unauthenticated users cannot change their password.", await Page(browser, "Password"));
		Assert.Contains("Unauthenticated users cannot switch channels.", await Page(browser, "Switcher"));
		// A visitor's Uploader page must carry no file field.
		Assert.DoesNotContain("UploadedFile", await Page(browser, "Uploader"));
	}

	[Fact]
	public async Task GetLocalDriveChangesNothingWhenBothDriveAndNameAreGiven()
	{
		var browser = await Instructor("ctldrive2");
		string page = await Page(browser, "GetLocalDrive");
		// Both presses post the same fetched page: the first stores drive D, and the second gives
		// both a drive and a name, which must leave D in place.
		await Press(browser, "GetLocalDrive", page, "cdInfo", ("CDdrive", "D"), ("CDname", ""));
		await Press(browser, "GetLocalDrive", page, "cdInfo", ("CDdrive", "F"), ("CDname", "MyDisc"));
		Assert.Contains("D</form>", await Page(browser, "LocalDrive"));
	}
}
