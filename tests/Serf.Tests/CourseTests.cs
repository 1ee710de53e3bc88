/*
 * Drives the course pages over HTTP and checks the HTML they return. Each HttpClient from the
 * shared SerfSite fixture acts as a separate logged-on browser. Most tests start as the
 * administrator and make uniquely named users and a course with the CourseSteps helpers. They then
 * log on as the instructor, student or assistant to see what that role is shown or refused. The
 * steps depend on order: a user must exist before a course names it, and Enrol and the
 * team-teaching posts act on the course the admin is currently working on. Each test uses its own
 * name prefix, such as ctr or ctv, so users and courses on the shared site don't collide.
 */
using System.Text.RegularExpressions;
using static Serf.Tests.CourseSteps;

namespace Serf.Tests;

[Collection("Serf")]
public class CourseTests(SerfSite site)
{
	/// <summary>
	/// The instructor is made by a plain createInstructor post, so its UserID is read from the
	/// Create Course form's instructor list by its label rather than through NewUser.
	/// </summary>
	[Fact]
	public async Task CourseIsCreatedForItsInstructorAndABlankFieldIsRefused()
	{
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Ian"), ("LastName", "Structor"), ("SerfName", "ian"), ("Password", "pw2"), ("Token", ""));
		string form = await admin.GetStringAsync("Default.aspx?CreateCourse");
		// A failed Match gives an empty Groups[1].Value here, not an exception.
		string ian = System.Text.RegularExpressions.Regex.Match(form, "<option value=\"(\\d+)\">Structor, Ian").Groups[1].Value;
		(string, string)[] course = [("Prefix", "BIO"), ("Suffix", "101"), ("Section", "1"), ("Term", "F26"), ("Title", "Cells"),
			("Instructor", ian), ("Roster", "0"), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "0"), ("Style", "0")];
		// The three posts must run in this order: the first creates BIO-101-1-F26, the second
		// sends only Prefix and is refused for blanks, and the third repeats the first and finds
		// the course already there.
		Assert.Contains("New Course Created", await SerfSite.Post(admin, "createCourse", course));
		Assert.Contains("was not created because of a blank", await SerfSite.Post(admin, "createCourse", ("Prefix", "BIO")));
		Assert.Contains("already exists", await SerfSite.Post(admin, "createCourse", course));
		Assert.Contains("BIO-101-1-F26: Cells", await admin.GetStringAsync("Default.aspx?ListCourses"));

		var instructor = site.NewBrowser();
		// A fresh browser logging on as the instructor sees the new course on the page LogOn
		// returns.
		Assert.Contains("BIO-101-1-F26: Cells", await SerfSite.LogOn(instructor, "ian", "pw2"));
	}

	[Fact]
	public async Task CourseIsSwitchedToAndTeamTaught()
	{
		var admin = await Admin(site);
		string ivy = await NewUser(admin, "Instructor", "ctivy"), tim = await NewUser(admin, "Instructor", "cttim");
		string first = await NewCourse(admin, "CTSWA", ivy);
		await NewCourse(admin, "CTSWB", ivy);
		// Switching makes CTSWA the working course even though CTSWB was created after it, and the
		// Add Student form naming CTSWA-1-1-F26 confirms it.
		Assert.Contains("You are now working on the course", await admin.GetStringAsync("Default.aspx?switchCourse." + first));
		Assert.Contains("CTSWA-1-1-F26", await admin.GetStringAsync("Default.aspx?AddStudentToRoster"));

		// Team-teacher posts act on the working course, so tim joins CTSWA and his own logon then
		// lists it.
		Assert.Contains("has been assigned to this course", await SerfSite.Post(admin, "addTeamTeacher", ("InstructorID", tim)));
		Assert.Contains("cttim Tester", await admin.GetStringAsync("Default.aspx?TeamTeaching"));
		Assert.Contains("CTSWA-1-1-F26: CTSWA Course", await SerfSite.LogOn(site.NewBrowser(), "cttim", "cttim"));
		Assert.Contains("has been removed from this course", await SerfSite.Post(admin, "removeTeamTeacher", ("InstructorID", tim)));
		Assert.DoesNotContain("cttim Tester", await admin.GetStringAsync("Default.aspx?TeamTeaching"));
	}

	[Fact]
	public async Task RosterTakesStudentsAndAnAssistantAndDropsAStudent()
	{
		var admin = await Admin(site);
		string ins = await NewUser(admin, "Instructor", "ctrins"), sue = await NewUser(admin, "Student", "ctrsue");
		string dan = await NewUser(admin, "Student", "ctrdan"), amy = await NewUser(admin, "Assistant", "ctramy");
		await NewCourse(admin, "CTROS", ins);
		// Each Enrol reads the working course's RosterID from its Add Student form, so both
		// students go onto the CTROS roster.
		Assert.Contains("has been added to roster", await Enrol(admin, sue));
		await Enrol(admin, dan);
		Assert.Contains("has been assigned to roster", await SerfSite.Post(admin, "assignAssistantToRoster", ("AssistantID", amy)));
		// The drop goes through the Drop Student form with UserID set to dan, and the roster view
		// afterwards keeps sue but no longer lists dan.
		Assert.Contains("has been dropped from roster", await Submit(admin, await admin.GetStringAsync("Default.aspx?DropStudentFromRoster"), "dropStudentFromRoster", ("UserID", dan)));

		string roster = await admin.GetStringAsync("Default.aspx?ViewRoster");
		Assert.Contains("ctrsue", roster);
		Assert.DoesNotContain("ctrdan", roster);
		Assert.Contains("CTROS Roster", await admin.GetStringAsync("Default.aspx?ListRosters"));
		// The assistant's own logon lists the course that the roster belongs to.
		Assert.Contains("CTROS-1-1-F26", await SerfSite.LogOn(site.NewBrowser(), "ctramy", "ctramy"));
	}

	[Fact]
	public async Task StudentSeesTheCourseItsAnnouncementsAndItsInstructor()
	{
		var admin = await Admin(site);
		string ins = await NewUser(admin, "Instructor", "ctvins"), stu = await NewUser(admin, "Student", "ctvstu");
		await NewCourse(admin, "CTVIEW", ins);
		await Enrol(admin, stu);
		var teacher = await LogOn(site, "ctvins");
		// HomePageLayout 1 puts the CONTENTS & ASSIGNMENTS heading on the home page, as
		// EditedStyleChangesThePages shows, so the student's view can be checked for it.
		await EditStyle(site, teacher, ("HomePageLayout", "1"));
		// The instructor registers an address so that the student's Instructor Email page has a
		// mailto link to show.
		await SerfSite.Post(teacher, "registerEmail", ("Email", "ctvins@example.org"));
		await Announce(teacher, "Read chapter 1 (ctview).");

		var student = site.NewBrowser();
		string course = await SerfSite.LogOn(student, "ctvstu", "ctvstu");
		Assert.Contains("CONTENTS & ASSIGNMENTS", course);
		Assert.Contains("Read chapter 1 (ctview).", course);
		// The student sees the announcement but no EditAnnouncement link to change it.
		Assert.DoesNotContain("EditAnnouncement", course);
		Assert.Contains("mailto:ctvins@example.org", await student.GetStringAsync("Default.aspx?InstructorEmail"));
	}

	[Fact]
	public async Task EditedStyleChangesThePages()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTSTY", await NewUser(admin, "Instructor", "ctsins"));
		var teacher = await LogOn(site, "ctsins");
		// The default layout lacks the contents heading, so its appearance afterwards comes from
		// the edit.
		Assert.DoesNotContain("CONTENTS & ASSIGNMENTS", await teacher.GetStringAsync("Default.aspx?Home-2"));
		// Colours are sent as six hex digits without '#', and the pages render them as CSS with
		// the '#' added, e.g. ccffcc becomes background-color: #ccffcc.
		Assert.Contains("The style changed as you requested", await EditStyle(site, teacher, ("ScreenBG", "ccffcc"), ("HeadingColor", "006600"), ("HomePageLayout", "1")));
		string page = await teacher.GetStringAsync("Default.aspx?Home-2");
		Assert.Contains("background-color: #ccffcc", page);
		Assert.Contains("CONTENTS & ASSIGNMENTS", page);
		// The heading colour reaches other pages of the course too, here the course list.
		Assert.Contains("color: #006600", await teacher.GetStringAsync("Default.aspx?ListCourses"));
	}

	[Fact]
	public async Task StyleLeftSidebarIsDrawnBesideThePage()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTSIDE", await NewUser(admin, "Instructor", "ctsidins"));
		var teacher = await LogOn(site, "ctsidins");
		// Without DisplayLeftSidebar set, the course list has no left-aligned table; after the
		// edit it has one that carries the sidebar colour.
		Assert.DoesNotContain("<table align=\"left\"", await teacher.GetStringAsync("Default.aspx?ListCourses"));
		await EditStyle(site, teacher, ("DisplayLeftSidebar", "Yes"), ("LeftSidebarBG", "ccffcc"));
		Assert.Matches("<table align=\"left\"[^>]* bgcolor=\"#ccffcc\"", await teacher.GetStringAsync("Default.aspx?ListCourses"));
	}

	[Fact]
	public async Task BlankFieldsAreRefused()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTBLK", await NewUser(admin, "Instructor", "ctbins"));
		// Each form is posted with one field empty, and each answers with its own wording, which
		// the assertions match exactly.
		Assert.Contains("A field was left blank on the roster creation form", await SerfSite.Post(admin, "createRoster", ("OwnerID", "1"), ("Title", "")));
		Assert.Contains("You left a field blank on the Roster page", await SerfSite.Post(admin, "addStudentToRoster", ("RosterID", "1"), ("UserID", "")));
		Assert.Contains("A field was left blank on the team teaching form", await SerfSite.Post(admin, "addTeamTeacher", ("InstructorID", "")));
		Assert.Contains("You left a field blank on the Assign a Teaching Assistant form", await SerfSite.Post(admin, "assignAssistantToRoster", ("AssistantID", "")));
		Assert.Contains("because the registration form was blank", await SerfSite.Post(admin, "registerEmail", ("Email", "")));
	}

	[Fact]
	public async Task StudentIsRefusedACourseNotTheirs()
	{
		var admin = await Admin(site);
		string ins = await NewUser(admin, "Instructor", "ctdins"), stu = await NewUser(admin, "Student", "ctdstu");
		await NewCourse(admin, "CTMINE", ins);
		await Enrol(admin, stu);
		string other = await NewCourse(admin, "CTOTHER", ins);
		var student = await LogOn(site, "ctdstu");
		// The student is only on CTMINE's roster, so switching to CTOTHER by its id is refused and
		// the Switch Course list leaves CTOTHER out.
		Assert.Contains("Access to Course Denied", await student.GetStringAsync("Default.aspx?switchCourse." + other));
		string courses = await student.GetStringAsync("Default.aspx?SwitchCourse");
		Assert.Contains("CTMINE-1-1-F26", courses);
		Assert.DoesNotContain("CTOTHER", courses);
	}

	[Fact]
	public async Task StudentMayNotEditTheCourseStyleNorItsRoster()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTNOT", await NewUser(admin, "Instructor", "ctnins"));
		await Enrol(admin, await NewUser(admin, "Student", "ctnstu"));
		var student = await LogOn(site, "ctnstu");
		// A student of the course is turned away from both the style editor and the roster's Add
		// Student form.
		Assert.Contains("Style Access Denied", await student.GetStringAsync("Default.aspx?EditStyle"));
		Assert.Contains("You are not authorized to add students", await student.GetStringAsync("Default.aspx?AddStudentToRoster"));
	}

	[Fact]
	public async Task GradePercentOutOfRangeLeavesTheStyleUnchanged()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTPCT", await NewUser(admin, "Instructor", "ctpins"));
		var teacher = await LogOn(site, "ctpins");
		// One out-of-range grade percent refuses the whole edit, so the colour sent with it is
		// never applied: the course list afterwards has no #ffcccc.
		string page = await EditStyle(site, teacher, ("A+GradePercent", "150"), ("ScreenBG", "ffcccc"));
		Assert.Contains("The grade percent must be an integer between 0 and 100", page);
		Assert.Contains("Your entry of <b>150</b>", page);
		Assert.DoesNotContain("#ffcccc", await teacher.GetStringAsync("Default.aspx?ListCourses"));
	}
}

// Steps the courses area's tests share: users and a course of their own, the announcement form, the mail log.
static class CourseSteps
{
	/// <summary>
	/// Returns the first capture group of the first match; Singleline lets '.' cross the line
	/// breaks in the HTML, and when nothing matches the result is an empty string rather than an
	/// exception.
	/// </summary>
	public static string Match(string page, string pattern) =>
		Regex.Match(page, pattern, RegexOptions.Singleline).Groups[1].Value;

	/// <summary>
	/// Logs on a fresh browser as the built-in administrator.
	/// </summary>
	public static Task<HttpClient> Admin(SerfSite site) => LogOn(site, "SerfAdmin", "Serf");

	public static async Task<HttpClient> LogOn(SerfSite site, string name, string password = null)
	{
		var browser = site.NewBrowser();
		// The password defaults to the logon name, which matches the password NewUser gives every
		// user it makes.
		await SerfSite.LogOn(browser, name, password ?? name);
		return browser;
	}

	// creates a user of a kind (Instructor, Student, Assistant) named "name Tester", whose logon and password are name; returns its UserID
	public static async Task<string> NewUser(HttpClient admin, string kind, string name)
	{
		// kind picks the command, e.g. Student posts createStudent; the name fills FirstName,
		// SerfName and Password, and Token is sent empty.
		await SerfSite.Post(admin, "create" + kind, ("FirstName", name), ("LastName", "Tester"), ("SerfName", name), ("Password", name), ("Token", ""));
		// The UserID is the number in the table cell just before the cell holding the name on the
		// all-users list; the name goes into the pattern unescaped, so it must be plain letters,
		// and if no row matches the result is an empty string.
		return Match(await admin.GetStringAsync("Default.aspx?ListAllUsers"), "<td>(\\d+)</td>\\s*<td>" + name + "</td>");
	}

	// creates the course "tag-1-1-F26: tag Course" of the instructor, with a roster and a style of the instructor's;
	// the admin is switched into it; returns its CourseID
	public static async Task<string> NewCourse(HttpClient admin, string tag, string instructorID)
	{
		// The roster and style must exist before the course form is fetched, because their ids are
		// taken from its Roster and Style lists by title.
		await SerfSite.Post(admin, "createRoster", ("OwnerID", instructorID), ("Title", tag + " Roster"));
		await SerfSite.Post(admin, "createStyle", ("OwnerID", instructorID), ("Title", tag + " Style"));
		string form = await admin.GetStringAsync("Default.aspx?CreateCourse");
		await SerfSite.Post(admin, "createCourse", ("Prefix", tag), ("Suffix", "1"), ("Section", "1"), ("Term", "F26"), ("Title", tag + " Course"),
			("Instructor", instructorID), ("Roster", Option(form, "Roster", tag + " Roster")), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"),
			("TimeZone", "0"), ("Style", Option(form, "Style", tag + " Style")));
		// The CourseID is read from the switch-course link whose text starts with the tag and a
		// hyphen, so a tag CTSW would not pick up a CTSWA-1-1-F26 course.
		return Match(await admin.GetStringAsync("Default.aspx?SwitchCourse"), "switchCourse\\.(\\d+)\"[^>]*>" + tag + "-");
	}

	// adds the student to the roster of the course the admin works on
	public static async Task<string> Enrol(HttpClient admin, string studentID)
	{
		// The RosterID comes from the addStudentToRoster form's own fields; First throws
		// InvalidOperationException if the form has no RosterID field.
		string rosterID = Fields(await admin.GetStringAsync("Default.aspx?AddStudentToRoster"), "addStudentToRoster").First(f => f.Item1 == "RosterID").Item2;
		return await SerfSite.Post(admin, "addStudentToRoster", ("RosterID", rosterID), ("UserID", studentID));
	}

	// edits the style of the browser's course through its Edit Style form
	public static async Task<string> EditStyle(SerfSite site, HttpClient browser, params (string, string)[] values)
	{
		// The edit is sent through the Edit Style form fetched just before, with the named fields
		// given the passed values.
		return await Submit(browser, await browser.GetStringAsync("Default.aspx?EditStyle"), "editStyle", values);
	}

	// posts an announcement of the category (1 instructor announcements) shown from yesterday for a month; returns the page
	public static Task<string> Announce(HttpClient browser, string message, string category = "1")
	{
		// The window opens yesterday at 00:00, so the announcement already shows, and closes 30
		// days ahead at 23:00.
		DateTime start = DateTime.Today.AddDays(-1), stop = DateTime.Today.AddDays(30);
		// Months are sent zero-based by subtracting one: if today is 10 March, start is 9 March,
		// sent as month 2 day 9, and stop is 9 April, sent as month 3 day 9.
		return SerfSite.Post(browser, "insertAnnouncement", ("Category", category), ("Message", message),
			("StartYear", start.Year + ""), ("StartMonth", start.Month - 1 + ""), ("StartDate", start.Day + ""), ("StartHour", "0"), ("StartMinute", "0"), ("StartSecond", "0"),
			("StopYear", stop.Year + ""), ("StopMonth", stop.Month - 1 + ""), ("StopDate", stop.Day + ""), ("StopHour", "23"), ("StopMinute", "0"), ("StopSecond", "0"));
	}

	// the AnnouncementID of the announcement holding text, from the Edit link before it
	public static string AnnouncementID(string page, string text) =>
		Match(page, "EditAnnouncement\\.\\d+\\.(\\d+)\"(?:(?!EditAnnouncement\\.).)*?" + Regex.Escape(text));

	// the mail log's messages (RUN/logs/smtp.log), once one of them holds text or ten seconds have passed
	public static async Task<string[]> Mail(SerfSite site, string text)
	{
		string log = "";
		// Reads the whole log up to 50 times, 200 ms apart, which makes up the ten seconds; if the
		// text never appears, the last read is split and returned anyway.
		for (int i = 0; i < 50 && !log.Contains(text); ++i, await Task.Delay(200))
		{
			// FileShare.ReadWrite lets the log be read while the server still has it open for
			// writing; FileMode.Open needs the file to exist already.
			using var file = new FileStream(Path.Combine(site.RunFolder, "logs", "smtp.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			log = new StreamReader(file).ReadToEnd();
		}
		// The first piece is whatever comes before the first separator, and the log holds every
		// test's mail, so callers pick their messages by content.
		return log.Split("---------- MESSAGE FOLLOWS ----------");
	}
}
