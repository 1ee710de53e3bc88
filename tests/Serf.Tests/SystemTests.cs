/*
 * Exercises SerfAdmin's account, password, ticket, history, portal, course, menu and index
 * commands, and the users SerfAdmin creates. Most commands are posted directly with SerfSite.Post;
 * some go through forms fetched first. Admin and LogOnAs give fresh logged-on browsers, and Create
 * posts a create command. Rows reads a page's innermost tables as cell text, which Find uses to
 * pick one user's Find User row so that columns can be checked by position. HistoryRange builds
 * the History form for yesterday to tomorrow, and MailedLink polls the SMTP log for reset links.
 */
using System.Text.RegularExpressions;

namespace Serf.Tests;

[Collection("Serf")]
public class SystemTests(SerfSite site)
{
	/// <summary>
	/// Returns a new browser logged on as SerfAdmin; the page LogOn returns is not checked.
	/// </summary>
	async Task<HttpClient> Admin()
	{
		var browser = site.NewBrowser();
		await SerfSite.LogOn(browser, "SerfAdmin", "Serf");
		return browser;
	}

	/// <summary>
	/// Fails the test if the logon is refused; otherwise returns the logged-on browser.
	/// </summary>
	async Task<HttpClient> LogOnAs(string name, string password)
	{
		var browser = site.NewBrowser();
		Assert.DoesNotContain("Logon Not Recognized", await SerfSite.LogOn(browser, name, password));
		return browser;
	}

	// creates a user of a kind (SystemStaff, Administrator, Instructor, Assistant, Student) from the control panel's form
	static Task<string> Create(HttpClient admin, string kind, string first, string last, string name, string password, string ticket = "") =>
		SerfSite.Post(admin, "create" + kind, ("FirstName", first), ("LastName", last), ("SerfName", name), ("Password", password), ("Token", ticket));

	// the rows of a page's innermost tables, each as its cells' text
	static List<string[]> Rows(string html) =>
		Regex.Matches(html, "<tr[^>]*>((?:(?!<tr).)*?)</tr>", RegexOptions.Singleline)
			.Select(row => Regex.Matches(row.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline)
				.Select(cell => Text(cell.Groups[1].Value).Trim()).ToArray())
			.ToList();

	// the Find User result row of a user name (UserID, SerfName, Password, FirstName, LastName, UserType, Email, CD, Ticket, ...)
	static async Task<string[]> Find(HttpClient admin, string name) =>
		Rows(await SerfSite.Post(admin, "findUser", ("FirstName", ""), ("LastName", ""), ("SerfName", name), ("Token", "")))
			.Single(cells => cells.Length > 1 && cells[1] == name);

	// the History form's fields for the days around today, with the filters given
	static (string, string)[] HistoryRange(string userID, string detail, string command = "")
	{
		// Midnight yesterday to midnight tomorrow brackets every request made today.
		DateTime start = DateTime.Now.AddDays(-1), stop = DateTime.Now.AddDays(1);
		// Months are posted counted from 0. On January 1, for example, the start becomes last
		// year, month 11, date 31. UserID, Command and Detail are the filters, and CourseID,
		// EventID and SourceURL are left blank.
		return [("StartYear", start.Year.ToString()), ("StartMonth", (start.Month - 1).ToString()), ("StartDate", start.Day.ToString()),
			("StartHour", "0"), ("StartMinute", "0"),
			("StopYear", stop.Year.ToString()), ("StopMonth", (stop.Month - 1).ToString()), ("StopDate", stop.Day.ToString()),
			("StopHour", "0"), ("StopMinute", "0"),
			("UserID", userID), ("CourseID", ""), ("EventID", ""), ("SourceURL", ""), ("Command", command), ("Detail", detail)];
	}

	[Fact]
	public async Task SystemStaffIsCreatedAndListedAndATakenNameIsRefused()
	{
		var admin = await Admin();
		(string, string)[] ada = [("FirstName", "Ada"), ("LastName", "Lovelace"), ("SerfName", "ada"), ("Password", "pw1"), ("Token", "")];
		// A second post with the same user name is refused.
		Assert.Contains("New User Created", await SerfSite.Post(admin, "createSystemStaff", ada));
		Assert.Contains("has already been taken", await SerfSite.Post(admin, "createSystemStaff", ada));
		string list = await admin.GetStringAsync("Default.aspx?ListSystemStaff");
		Assert.Contains("Lovelace", list);
		// Ada's logon page carries the ListSystemStaff link, so the new user reaches the staff
		// pages.
		Assert.Contains("Default.aspx?ListSystemStaff", await SerfSite.LogOn(site.NewBrowser(), "ada", "pw1"));
	}

	[Fact]
	public async Task ChangeYourPasswordNeedsTwoMatchingWords()
	{
		var admin = await Admin();
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Pat"), ("LastName", "Word"), ("SerfName", "pat"), ("Password", "old"), ("Token", ""));
		var pat = site.NewBrowser();
		await SerfSite.LogOn(pat, "pat", "old");
		// Two differing words are refused before anything changes.
		Assert.Contains("didn't match", await SerfSite.Post(pat, "changePassword", ("Password1", "new1"), ("Password2", "new2")));
		Assert.Contains("Password Changed", await SerfSite.Post(pat, "changePassword", ("Password1", "new1"), ("Password2", "new1")));
		// After the change the old password fails and the new one works.
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "pat", "old"));
		Assert.DoesNotContain("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "pat", "new1"));
	}

	[Fact]
	public async Task SystemStaffMemberIsDeleted()
	{
		var admin = await Admin();
		await Create(admin, "SystemStaff", "Del", "Eted", "deleted1", "pw");
		string form = await admin.GetStringAsync("Default.aspx?DeleteSystemStaff");
		// The ID comes from the delete menu's option whose text begins "Eted, Del", last name
		// first.
		string id = Regex.Match(form, "<option value=\"(\\d+)\">Eted, Del").Groups[1].Value;
		Assert.Contains("has been deleted", Text(await SerfSite.Post(admin, "deleteSystemStaff", ("UserID", id))));
		Assert.DoesNotContain("Eted", await admin.GetStringAsync("Default.aspx?ListSystemStaff"));
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "deleted1", "pw"));
	}

	[Fact]
	public async Task UserIsFoundAndListedAmongAllUsers()
	{
		var admin = await Admin();
		await Create(admin, "Instructor", "Fay", "Findme", "findme1", "pw");
		// Columns 1, 3 and 5 hold the user name, the first name and the type, which is 3 for an
		// instructor.
		var found = Rows(await SerfSite.Post(admin, "findUser", ("FirstName", ""), ("LastName", "Findme"), ("SerfName", ""), ("Token", "")));
		Assert.Contains(found, cells => cells.Length > 5 && cells[1] == "findme1" && cells[3] == "Fay" && cells[5] == "3");
		Assert.Contains(Rows(await admin.GetStringAsync("Default.aspx?ListAllUsers")), cells => cells.Length > 1 && cells[1] == "findme1");
	}

	[Fact]
	public async Task UserStatesShowAUserWhoLoggedOn()
	{
		var admin = await Admin();
		await Create(admin, "Assistant", "Sta", "Tes", "states1", "pw");
		// Column 0 of the Find row is the user ID.
		string id = (await Find(admin, "states1"))[0];
		// Before a logon, the user has no row in States.
		Assert.DoesNotContain(Rows(await admin.GetStringAsync("Default.aspx?States")), cells => cells[0] == id);
		await LogOnAs("states1", "pw");
		// ID, DateTime, URL, Token, Type (4, an assistant), ...
		Assert.Contains(Rows(await admin.GetStringAsync("Default.aspx?States")), cells => cells[0] == id && cells[2] == "127.0.0.1" && cells[4] == "4");
	}

	[Fact]
	public async Task SomeoneElsesPasswordIsChanged()
	{
		var admin = await Admin();
		await Create(admin, "Student", "Oth", "Er", "other1", "old");
		// This menu's option values are user names, not IDs.
		Assert.Contains("<option value=\"other1\">", await admin.GetStringAsync("Default.aspx?ChangeSomePassword"));
		// SerfAdmin sets another user's password without giving the old one.
		Assert.Contains("Password Changed", await SerfSite.Post(admin, "changeSomePassword", ("SerfName", "other1"), ("Password1", "new"), ("Password2", "new")));
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "other1", "old"));
		await LogOnAs("other1", "new");
	}

	[Fact]
	public async Task ForgottenPasswordIsResetByTheMailedLink()
	{
		var admin = await Admin();
		await Create(admin, "Student", "For", "Got", "forgot1", "lost");
		var student = await LogOnAs("forgot1", "lost");
		Assert.Contains("name=\"Email\"", await student.GetStringAsync("Default.aspx?RegisterEmail"));
		// The e-mail registered here is the address ResetPassword looks up.
		await SerfSite.Post(student, "registerEmail", ("Email", "forgot1@example.org"));

		// The reset is asked for from a browser that has not logged on.
		var visitor = site.NewBrowser();
		Assert.Contains("Default.aspx?ResetPassword\"", await visitor.GetStringAsync("Default.aspx?ForgotPassword"));
		Assert.Contains("has just now sent you an e-mail", await SerfSite.Post(visitor, "ResetPassword", ("Email", "forgot1@example.org")));
		string link = await MailedLink("forgot1@example.org");
		// Asking for a reset changes nothing by itself; the password is replaced only when the
		// link's form is posted below.
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "forgot1", "guess"));
		string form = await visitor.GetStringAsync(link);
		// SaltyKey is the reset form's hidden field, posted back with the new passwords.
		string key = Regex.Match(form, "name=\"SaltyKey\" id=\"SaltyKey\" value=\"([^\"]*)\"").Groups[1].Value;
		Assert.Contains("Default.aspx?changeForgottenPassword\"", form);
		Assert.Contains("Password Changed", await SerfSite.Post(visitor, "changeForgottenPassword",
			("Password1", "found"), ("Password2", "found"), ("SerfName", "forgot1"), ("SaltyKey", key)));
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "forgot1", "lost"));
		await LogOnAs("forgot1", "found");
	}

	[Fact]
	public async Task ResetLinkServesItsOwnUserOnceWithMatchingPasswords()
	{
		var admin = await Admin();
		await Create(admin, "Student", "Re", "Set", "reset1", "lost");
		await SerfSite.Post(await LogOnAs("reset1", "lost"), "registerEmail", ("Email", "reset1@example.org"));
		var visitor = site.NewBrowser();
		await SerfSite.Post(visitor, "ResetPassword", ("Email", "reset1@example.org"));
		string form = await visitor.GetStringAsync(await MailedLink("reset1@example.org"));
		string key = Regex.Match(form, "name=\"SaltyKey\" id=\"SaltyKey\" value=\"([^\"]*)\"").Groups[1].Value;
		// Each change posts the same key from this one mailed link.
		Task<string> change(string name, string password1, string password2) => SerfSite.Post(visitor, "changeForgottenPassword",
			("Password1", password1), ("Password2", password2), ("SerfName", name), ("SaltyKey", key));
		Assert.Contains("did not match", await change("reset1", "a", "b"));
		// The key is refused for a user other than the one it was mailed to.
		Assert.Contains("Credentials do not permit this action", await change("SerfAdmin", "x", "x"));
		Assert.Contains("Password Changed", await change("reset1", "c", "c"));
		// After one successful change, the same key is refused.
		Assert.Contains("Credentials do not permit this action", await change("reset1", "d", "d"));
		await LogOnAs("reset1", "c");
		// SerfAdmin's password is untouched by the refused attempt.
		await LogOnAs("SerfAdmin", "Serf");
	}

	// the reset link of the last message to an address, from the local SMTP server's log
	async Task<string> MailedLink(string address)
	{
		string log = Path.Combine(site.RunFolder, "logs", "smtp.log");
		// Reads up to 50 times, 200 ms apart, about ten seconds in all, because the message can
		// reach the log after ResetPassword answers.
		for (int i = 0; i < 50; i++)
		{
			string text = File.Exists(log) ? File.ReadAllText(log) : "";
			// Singleline lets .*? cross lines and stop at the first END MESSAGE after each To:
			// line; the last match is the newest message to that address.
			var message = Regex.Matches(text, "To: " + Regex.Escape(address) + ".*?END MESSAGE", RegexOptions.Singleline).LastOrDefault();
			// Returns the first href containing resetPassword, or an empty string if the message
			// has none.
			if (message != null) return Regex.Match(message.Value, "href=\"([^\"]*resetPassword[^\"]*)\"").Groups[1].Value;
			await Task.Delay(200);
		}
		// Throws when no message to the address appears in time.
		throw new Exception("no mail to " + address + " in " + log);
	}

	[Fact]
	public async Task StudentCreatedWithATicketRegistersWithIt()
	{
		var admin = await Admin();
		// A blank name and password with a ticket makes a user who holds only the ticket.
		Assert.Contains("The ticket \"ticket-77\" has been created", await Create(admin, "Student", "Tia", "Ticket", "", "", "ticket-77"));
		var visitor = site.NewBrowser();
		Assert.Contains("Default.aspx?TicketValidation\"", await visitor.GetStringAsync("Default.aspx?Ticket"));
		// A wrong ticket returns the validation form again, without the name chooser.
		string refused = await SerfSite.Post(visitor, "TicketValidation", ("FirstName", "Tia"), ("LastName", "Ticket"), ("Ticket", "ticket-78"));
		Assert.DoesNotContain("UserSelectedNameAndPassword", refused);
		Assert.Contains("Default.aspx?TicketValidation\"", refused);
		string chooser = await SerfSite.Post(visitor, "TicketValidation", ("FirstName", "Tia"), ("LastName", "Ticket"), ("Ticket", "ticket-77"));
		Assert.Contains("Default.aspx?UserSelectedNameAndPassword\"", chooser);
		// Purpose 1 with empty demo fields is the plain choice of a name and password.
		await SerfSite.Post(visitor, "UserSelectedNameAndPassword", ("SerfName", "tia1"), ("Password1", "mine"), ("Password2", "mine"),
			("Ticket", "ticket-77"), ("Purpose", "1"), ("DemoRequest", ""), ("DemoCourseName", ""));
		await LogOnAs("tia1", "mine");
		// Column 8 of the Find row is the ticket.
		Assert.Equal("ticket-77", (await Find(admin, "tia1"))[8]);

		// the used ticket, posted again, changes neither the name nor the password
		await SerfSite.Post(site.NewBrowser(), "UserSelectedNameAndPassword", ("SerfName", "tia2"), ("Password1", "theirs"), ("Password2", "theirs"),
			("Ticket", "ticket-77"), ("Purpose", "1"), ("DemoRequest", ""), ("DemoCourseName", ""));
		await LogOnAs("tia1", "mine");
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "tia2", "theirs"));
	}

	[Fact]
	public async Task HistoryShowsAUsersRequests()
	{
		var admin = await Admin();
		await Create(admin, "Student", "His", "Tory", "history1", "pw");
		string id = (await Find(admin, "history1"))[0];
		var student = await LogOnAs("history1", "pw");
		await student.GetStringAsync("Default.aspx?RegisterEmail");
		Assert.Contains("Default.aspx?viewHistory\"", await admin.GetStringAsync("Default.aspx?ViewHistory"));
		// Detail 2 lists each request as a row of seven cells.
		var hits = Rows(await SerfSite.Post(admin, "viewHistory", HistoryRange(id, "2")));
		// DateTime, UserID, CourseID, EventID, ms, SourceURL, Command
		Assert.Contains(hits, cells => cells.Length == 7 && cells[1] == id && cells[6] == "HomePage");
		Assert.Contains(hits, cells => cells.Length == 7 && cells[1] == id && cells[6] == "RegisterEmail");
		// With Command set, only this user's RegisterEmail row remains.
		Assert.Equal(["RegisterEmail"], Rows(await SerfSite.Post(admin, "viewHistory", HistoryRange(id, "2", "RegisterEmail")))
			.Where(cells => cells.Length == 7 && cells[1] == id).Select(cells => cells[6]));
		// Detail 1 gives a four-cell row per user, with the name first and 2 in the third cell.
		Assert.Contains(Rows(await SerfSite.Post(admin, "viewHistory", HistoryRange(id, "1"))),
			cells => cells.Length == 4 && cells[0] == "Tory, His" && cells[2] == "2");
	}

	[Fact]
	public async Task DateMenusOfferThisYearAndNext()
	{
		var admin = await Admin();
		foreach (string form in new[] { "ViewHistory", "Records", "AddToPersonalCalendar" })
		{
			string page = await admin.GetStringAsync("Default.aspx?" + form);
			// Each form's year menu preselects the current year and also offers the next one.
			Assert.Contains("<option value=\"" + DateTime.Now.Year + "\" selected>", page);
			Assert.Contains("<option value=\"" + (DateTime.Now.Year + 1) + "\">", page);
		}
	}

	[Fact]
	public async Task PortalIsCreatedAndListedAndATakenTitleIsRefused()
	{
		var admin = await Admin();
		Assert.Contains("Default.aspx?createPortal\"", await admin.GetStringAsync("Default.aspx?CreatePortal"));
		(string, string)[] portal = [("Title", "Harbour"), ("DomainName", "http://harbour.example"), ("OwnerID", "1"), ("CourseID", "0"),
			("TitleBarText", "Harbour"), ("DescriptionMetatagText", ""), ("KeywordsMetatagText", ""), ("RoleID", "0"), ("TicketOfficeID", "0")];
		Assert.Contains("Portal Created", await SerfSite.Post(admin, "createPortal", portal));
		// The same title posted again is refused.
		Assert.Contains("already exists", await SerfSite.Post(admin, "createPortal", portal));
		// Exactly one row names Harbour with its domain in column 4.
		Assert.Single(Rows(await admin.GetStringAsync("Default.aspx?ListPortals")), cells => cells.Length > 4 && cells[1] == "Harbour" && cells[4] == "http://harbour.example");
	}

	[Fact]
	public async Task CourseTimeZoneIsChosenAndShiftsTheTimesShown()
	{
		var admin = await Admin();
		await Create(admin, "SystemStaff", "Tim", "Ezone", "tz1", "pw");
		var staff = await LogOnAs("tz1", "pw");
		string form = await staff.GetStringAsync("Default.aspx?CreateCourse");
		Assert.Contains("<option value=\"11\">Osaka, Sapporo, Tokyo Time", form);
		// The instructor, roster, syllabus and the remaining menus are posted as 0.
		Assert.Contains("New Course Created", await SerfSite.Post(staff, "createCourse", ("Prefix", "TZ"), ("Suffix", "9"), ("Section", "1"), ("Term", "W26"),
			("Title", "Tokyo"), ("Instructor", "0"), ("Roster", "0"), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "11"), ("Style", "0")));
		// The course ID is read from the EditCourseMenu option that starts with its code.
		string course = Regex.Match(await staff.GetStringAsync("Default.aspx?EditCourseMenu"), "<option value=\"(\\d+)\">TZ-9-1-W26").Groups[1].Value;
		Assert.Contains("<option value=\"11\" selected>Osaka, Sapporo, Tokyo Time", await SerfSite.Post(staff, "EditCourse", ("CourseID", course)));
		// the history's hours, midnight on the server's clock, are shown in Tokyo time to a user in this course
		int tokyoHour = (24 + 9 - (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours) % 24;
		Assert.Matches("From [A-Za-z]+ \\d+, \\d+ " + tokyoHour + ":00 Through", Text(await SerfSite.Post(staff, "viewHistory", HistoryRange("", "2"))));
	}

	[Fact]
	public async Task CdRomSetupIsRecordedForTheUser()
	{
		var admin = await Admin();
		await Create(admin, "Instructor", "Cee", "Dee", "cdrom1", "pw");
		var instructor = await LogOnAs("cdrom1", "pw");
		Assert.Contains("Default.aspx?cdInfo\"", await instructor.GetStringAsync("Default.aspx?CDinfo"));
		// A name given with no drive is stored with a leading ~, as ~SERFDISC.
		await SerfSite.Post(instructor, "cdInfo", ("CDdrive", ""), ("CDname", "SERFDISC"), ("MacOSX", "Yes"));
		// Column 7 of the Find row is the CD-ROM setting.
		Assert.Equal("~SERFDISC", (await Find(admin, "cdrom1"))[7]);
		// A drive given alone replaces it with just the letter.
		await SerfSite.Post(instructor, "cdInfo", ("CDdrive", "E"), ("CDname", ""));
		Assert.Equal("E", (await Find(admin, "cdrom1"))[7]);
	}

	[Fact]
	public async Task MenuBarAndPanelGivenToAnAdministratorShowOnItsPages()
	{
		var admin = await Admin();
		await Create(admin, "Administrator", "Mab", "Ar", "mbadm1", "pw");
		string id = (await Find(admin, "mbadm1"))[0];
		// SerfAdmin makes the menu bar and the panel in the syllabus editor of a course of its own
		await SerfSite.Post(admin, "createSyllabus", ("OwnerID", "1"), ("Title", "Syllabus mb1"));
		string course = await admin.GetStringAsync("Default.aspx?CreateCourse");
		// The course takes the new syllabus by its option text.
		await Submit(admin, course, null, ("Prefix", "MB"), ("Suffix", "1"), ("Section", "1"), ("Term", "F26"), ("Title", "Bars"), ("Syllabus", Option(course, "Syllabus", "Syllabus mb1")));
		foreach (var (category, title) in new[] { ("Administrator Menu bar", "Sapphire mb1"), ("Administrator Control panel", "Topaz mb1") })
		{
			string insert = await admin.GetStringAsync("Default.aspx?InsertEvent-1");
			// InsertEvent-1 with the category's option leads to a title form, and that form's
			// answer is the page where an element is added.
			string item = await Submit(admin, await Submit(admin, insert, null, ("Category", Option(insert, "Category", category))), null, ("Title", title));
			// The element's text, for example "Sapphire mb1 text", is what the administrator's
			// pages should show.
			await ItemPages.AddElement(admin, item, "Text (and its link", ("Text", title + " text"));
		}
		string bars = await admin.GetStringAsync("Default.aspx?MenuBarAdministrators"), panels = await admin.GetStringAsync("Default.aspx?PanelAdministrators");
		// The administrator's first menu bar is set to Sapphire and the second to -1.
		await SerfSite.Post(admin, "menubarAdministrators", ("MenuBar1>" + id, Option(bars, "MenuBar1>" + id, "Sapphire mb1")), ("MenuBar2>" + id, "-1"));
		// The second panel slot gets Topaz, its value read from the Panel1 menu, which offers the
		// same items; the first slot is 0.
		await SerfSite.Post(admin, "panelAdministrators", ("Panel1>" + id, "0"), ("Panel2>" + id, Option(panels, "Panel1>" + id, "Topaz mb1")));

		string page = await (await LogOnAs("mbadm1", "pw")).GetStringAsync("Default.aspx?ListSyllabi");
		Assert.Contains("Sapphire mb1 text", page);
		// InRange from 0 requires that the admin_control_panel mark be on the page and come before
		// the Topaz text.
		Assert.InRange(page.IndexOf("admin_control_panel"), 0, page.IndexOf("Topaz mb1 text"));
	}

	[Fact]
	public async Task IndexesAreCreatedAgainAndDropped()
	{
		var admin = await Admin();
		Assert.Contains("Default.aspx?updateIndexes\"", await admin.GetStringAsync("Default.aspx?Indexes"));
		Assert.Contains("created or updated with no errors", await SerfSite.Post(admin, "updateIndexes"));
		// A second update over the existing indexes still reports no errors.
		Assert.Contains("created or updated with no errors", await SerfSite.Post(admin, "updateIndexes"));
		string dropped = Text(await SerfSite.Post(admin, "dropIndexes"));
		// every index that Update makes is dropped; the list also names an index of older versions that is never made
		Assert.Equal(["threadedforummessages2.threadedforummessages2"], Regex.Matches(dropped, @"The index (\S+) could not be dropped").Select(m => m.Groups[1].Value));
		// The indexes can be made again after the drop.
		Assert.Contains("created or updated with no errors", await SerfSite.Post(admin, "updateIndexes"));
	}

	[Fact]
	public async Task BlankFieldsAreRefused()
	{
		var admin = await Admin();
		// Each kind of blank is refused with a message of its own.
		Assert.Contains("because the First Name field was blank", Text(await Create(admin, "Student", "", "Blank", "blank1", "pw")));
		Assert.Contains("you did not supply a user name and password", Text(await Create(admin, "Student", "No", "Name", "", "")));
		Assert.Contains("the Find fields were all blank", Text(await SerfSite.Post(admin, "findUser", ("FirstName", ""), ("LastName", ""), ("SerfName", ""), ("Token", ""))));
		Assert.Contains("You left a field blank", Text(await SerfSite.Post(admin, "deleteSystemStaff")));
		Assert.Contains("was not created because of a blank", Text(await SerfSite.Post(admin, "createPortal", ("Title", ""), ("DomainName", "http://blank.example"), ("OwnerID", "0"), ("CourseID", "0"))));
		Assert.Contains("invalid", Text(await SerfSite.Post(site.NewBrowser(), "ResetPassword", ("Email", ""))));
		// Neither refused user exists afterwards: no user name blank1 and no last name Name.
		Assert.DoesNotContain(Rows(await admin.GetStringAsync("Default.aspx?ListAllUsers")), cells => cells.Length > 4 && (cells[1] == "blank1" || cells[4] == "Name"));

		// a CD-ROM setup needs exactly one of drive and name: both blank or both given changes nothing
		await Create(admin, "Instructor", "Bla", "Nk", "cdblank1", "pw");
		var instructor = await LogOnAs("cdblank1", "pw");
		// Both fields blank, then both given: neither post sets column 7.
		await SerfSite.Post(instructor, "cdInfo", ("CDdrive", ""), ("CDname", ""));
		await SerfSite.Post(instructor, "cdInfo", ("CDdrive", "F"), ("CDname", "BOTH"));
		Assert.Equal("", (await Find(admin, "cdblank1"))[7]);
	}

	[Fact]
	public async Task TakenNamesAndTicketsAndMismatchesAreRefused()
	{
		var admin = await Admin();
		// The ticket now belongs to a user with no name and no password.
		await Create(admin, "Student", "Tak", "En", "", "", "ticket-taken");
		Assert.Contains("has already been assigned to another user", Text(await Create(admin, "Student", "Sec", "Ond", "", "", "ticket-taken")));
		// Differing words are refused even for SerfAdmin, and the last check of this test confirms
		// the password is unchanged.
		Assert.Contains("The two words didn't match", await SerfSite.Post(admin, "changeSomePassword", ("SerfName", "SerfAdmin"), ("Password1", "a"), ("Password2", "b")));

		// a ticket holder may not choose a name already taken, nor two passwords that differ
		var visitor = site.NewBrowser();
		(string, string)[] ticket = [("Ticket", "ticket-taken"), ("Purpose", "1"), ("DemoRequest", ""), ("DemoCourseName", "")];
		// SerfAdmin is already a taken name.
		await SerfSite.Post(visitor, "UserSelectedNameAndPassword", [("SerfName", "SerfAdmin"), ("Password1", "p"), ("Password2", "p"), .. ticket]);
		// The two passwords p and q differ.
		await SerfSite.Post(visitor, "UserSelectedNameAndPassword", [("SerfName", "taken2"), ("Password1", "p"), ("Password2", "q"), .. ticket]);
		// Purpose 2 with a demo request answers with the request HTML-encoded and in italics.
		string demo = await SerfSite.Post(visitor, "UserSelectedNameAndPassword", ("SerfName", "taken3"), ("Password1", "p"), ("Password2", "q"),
			("Ticket", "ticket-taken"), ("Purpose", "2"), ("DemoRequest", "<b>Biology</b>"), ("DemoCourseName", ""));
		Assert.Contains("<i>&lt;b&gt;Biology&lt;/b&gt;</i>", demo);
		// The holder is found by ticket, and its user name in column 1 is still empty after the
		// refused posts.
		var holder = Rows(await SerfSite.Post(admin, "findUser", ("FirstName", ""), ("LastName", ""), ("SerfName", ""), ("Token", "ticket-taken")))
			.Single(cells => cells.Length > 8 && cells[8] == "ticket-taken");
		Assert.Equal("", holder[1]);
		Assert.DoesNotContain(Rows(await admin.GetStringAsync("Default.aspx?ListAllUsers")), cells => cells.Length > 1 && cells[1] == "taken2");
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "SerfAdmin", "p"));

		// a reset link that was never sent is refused
		Assert.Contains("Unauthorized Access", await site.NewBrowser().GetStringAsync("Default.aspx?resetPasswordNoSuchKey"));
	}
}

