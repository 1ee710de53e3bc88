/*
 * Drives a course's syllabus and calendars end to end over HTTP through SerfSite's helpers. Course
 * builds a fresh course for each test through the administrator's create forms. Each test then
 * fetches a form page, fills it with Submit and Option, and checks the text of the page that comes
 * back. Each test passes its own tag, so the users, titles and courses it creates stay apart in
 * the shared site, which keeps them after the test. Several steps take two forms: the category
 * chosen on the first form returns the second form, which the test then submits.
 */
namespace Serf.Tests;

// The syllabus and calendars of a course, through the program's own forms: SerfAdmin sets up an instructor, a
// student, a syllabus, a calendar, a roster and a course; the instructor edits; the student reads.
[Collection("Serf")]
public class SyllabusTests(SerfSite site)
{
	// the EventID that the syllabus editor shows above an event's heading
	static string EventIdOf(string editor, string heading) =>
		editor.Split("EventID=").Skip(1).First(part => part.Contains(">" + heading + "<")).Split('<')[0];

	// SerfAdmin creates the instructor "<tag>i", the student "<tag>s", a syllabus, calendar and roster owned by the
	// instructor and a course with them, and puts the student on the roster; returns both users' browsers, logged on
	async Task<(HttpClient instructor, HttpClient student)> Course(string tag)
	{
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		// The names are built from the tag. For tag "sy1" this gives the instructor sy1i with last
		// name Isy1 and the student sy1s. The Token field is posted empty.
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Ina"), ("LastName", "I" + tag), ("SerfName", tag + "i"), ("Password", "pw"), ("Token", ""));
		await SerfSite.Post(admin, "createStudent", ("FirstName", "Stu"), ("LastName", "S" + tag), ("SerfName", tag + "s"), ("Password", "pw"), ("Token", ""));
		// Syllabus, Calendar and Roster are each made through their own create form. The owner is
		// chosen by the text the OwnerID select shows for the instructor, for example "Isy1, Ina".
		foreach (string part in new[] { "Syllabus", "Calendar", "Roster" })
		{
			string form = await admin.GetStringAsync("Default.aspx?Create" + part);
			// With a null action, Submit takes the first form on the page, and every field not
			// given here goes with the value the form already holds.
			Assert.Contains("New " + part + " Created", await Submit(admin, form, null, ("OwnerID", Option(form, "OwnerID", "I" + tag + ", Ina")), ("Title", part + " " + tag)));
		}
		string course = await admin.GetStringAsync("Default.aspx?CreateCourse");
		// The course ties together the instructor, roster, syllabus and calendar created above.
		// Room and TimeZone are posted as "0" instead of being picked by an option's text.
		Assert.Contains("New Course Created", await Submit(admin, course, null, ("Prefix", "SYL"), ("Suffix", tag), ("Section", "1"), ("Term", "F26"),
			("Title", "Cells " + tag), ("Instructor", Option(course, "Instructor", "I" + tag + ", Ina")), ("Roster", Option(course, "Roster", "Roster " + tag)),
			("Syllabus", Option(course, "Syllabus", "Syllabus " + tag)), ("Room", "0"), ("Calendar", Option(course, "Calendar", "Calendar " + tag)),
			("TimeZone", "0"), ("Style", Option(course, "Style", "Serf Default Style"))));
		string roster = await admin.GetStringAsync("Default.aspx?AddStudentToRoster");
		// Only UserID is set here; any other field on this form is sent as the form preselects it.
		Assert.Contains("Student Added to Roster", await Submit(admin, roster, null, ("UserID", Option(roster, "UserID", "S" + tag + ", Stu"))));
		// Each user logs on in a browser of its own, so the two sessions never share cookies.
		var instructor = site.NewBrowser();
		await SerfSite.LogOn(instructor, tag + "i", "pw");
		var student = site.NewBrowser();
		await SerfSite.LogOn(student, tag + "s", "pw");
		return (instructor, student);
	}

	[Fact]
	public async Task InstructorEditsTheSyllabusAndTheStudentSeesIt()
	{
		var (ina, stu) = await Course("sy1");
		// a class date on the course's calendar
		Assert.Contains("Default.aspx?InsertDate-1", await ina.GetStringAsync("Default.aspx?EditCalendar"));
		string insertDate = await ina.GetStringAsync("Default.aspx?InsertDate-1");
		// Choosing the Class category does not add anything yet; it returns the form that asks for
		// the date.
		string classDate = await Submit(ina, insertDate, null, ("Category", Option(insertDate, "Category", "Class")));
		// Without a label, Option returns the last year the Year select offers.
		string year = Option(classDate, "Year");
		// Month "2" shows as March, so months are counted from zero here. Section 351 builds the
		// same kind of date with month 3 for this reason.
		Assert.Contains("March 14, " + year, await Submit(ina, classDate, null, ("Year", year), ("Month", "2"), ("Date", "14"), ("Hour", "10"), ("Minute", "0"), ("Second", "0")));

		// class titles and an assignment, each added at the end through the editor's Insert
		async Task<string> Insert(string category, params (string, string)[] fields)
		{
			// Insert fetches the insert menu, picks the category, submits the form that this
			// returns with the given fields, and returns the page that answers, which is the
			// syllabus editor.
			string menu = await ina.GetStringAsync("Default.aspx?InsertEvent-1");
			return await Submit(ina, await Submit(ina, menu, null, ("Category", Option(menu, "Category", category))), null, fields);
		}
		await Insert("Class title", ("Heading", "Cell Walls"));
		await Insert("Observational assignment", ("Heading", "Observe mitosis"), ("Text", "Watch cells divide"), ("Format", "1"), ("Columns", "1"),
			("Trackbox", "Yes"), ("Weight", "10"), ("Days", "0"));
		string editor = await Insert("Class title", ("Heading", "Membranes"));

		// Membranes moves to the first slot; Cell Walls is deleted
		string move = await ina.GetStringAsync("Default.aspx?MoveEvent" + EventIdOf(editor, "Membranes"));
		// Slot is chosen by the text the first slot shows, "1: Cell Walls". Block takes the
		// select's last option.
		await Submit(ina, move, null, ("Slot", Option(move, "Slot", "1: Cell Walls")), ("Block", Option(move, "Block")));
		// The editor is fetched again after the move, and Cell Walls' EventID is read from that
		// fresh page.
		editor = await ina.GetStringAsync("Default.aspx?EditSyllabus");
		editor = await ina.GetStringAsync("Default.aspx?DeleteEvent" + EventIdOf(editor, "Cell Walls"));
		Assert.DoesNotContain("Cell Walls", editor);

		// The syllabus is checked three ways: the instructor's view, the student's view, and the
		// page a fresh logon of the student returns.
		foreach (string page in new[] { await ina.GetStringAsync("Default.aspx?ViewSyllabus"), await stu.GetStringAsync("Default.aspx?ViewSyllabus"),
			await SerfSite.LogOn(site.NewBrowser(), "sy1s", "pw") })
		{
			int date = page.IndexOf("Class 1: March 14, " + year), title = page.IndexOf("Membranes"), assignment = page.IndexOf("Observe mitosis");
			// IndexOf gives -1 for missing text. Requiring date >= 0 together with the strict
			// ordering therefore also proves that all three texts are present.
			Assert.True(date >= 0 && date < title && title < assignment, page);
			Assert.DoesNotContain("Cell Walls", page);
		}
	}

	[Fact]
	public async Task SyllabusIsDeletedFromTheSystemsSyllabi()
	{
		// This test does not call Course; the syllabus is owned by the administrator's own
		// account.
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		string create = await admin.GetStringAsync("Default.aspx?CreateSyllabus");
		await Submit(admin, create, null, ("OwnerID", Option(create, "OwnerID", "Administrator, Serf")), ("Title", "Scratch Syllabus sy4"));
		string delete = await admin.GetStringAsync("Default.aspx?DeleteSyllabus");
		Assert.Contains("Syllabus Deleted", await Submit(admin, delete, null, ("SyllabusID", Option(delete, "SyllabusID", "Scratch Syllabus sy4"))));
		Assert.DoesNotContain("Scratch Syllabus sy4", await admin.GetStringAsync("Default.aspx?ListSyllabi"));
	}

	[Fact]
	public async Task PreambleShowsTheTextUnderItsTitleAndASearchOfThePreambleFindsIt()
	{
		var (ina, stu) = await Course("sy5");
		// The four entries are added in this order: a preamble title and its text, then a class
		// title and its text. A null text is posted as "".
		foreach (var (category, heading, text) in new[] { ("Preamble title", "Lab Rules", null), ("Textual content", "Coats", "Bring a lab coat to every lab."),
			("Class title", "Membranes", null), ("Textual content", "Reading", "Read chapter one.") })
		{
			string menu = await ina.GetStringAsync("Default.aspx?InsertEvent-1");
			await Submit(ina, await Submit(ina, menu, null, ("Category", Option(menu, "Category", category))), null, ("Heading", heading), ("Text", text ?? ""));
		}
		// The preamble page must hold the text under the preamble title but not the text under the
		// class title.
		string preamble = await stu.GetStringAsync("Default.aspx?Preamble");
		Assert.Contains("Bring a lab coat to every lab.", preamble);
		Assert.DoesNotContain("Read chapter one.", preamble);
		// Category "6" is posted directly instead of being picked by its label.
		Assert.Contains("Bring a lab coat to every lab.", await Submit(stu, await stu.GetStringAsync("Default.aspx?SearchSyllabus"), null, ("Category", "6"), ("Keyword", "coat")));
	}

	[Fact]
	public async Task PersonalCalendarEntryShowsInTheDailyWeeklyAndMonthlyViews()
	{
		// The instructor's browser is not used in this test.
		var (_, stu) = await Course("sy2");
		string add = await stu.GetStringAsync("Default.aspx?AddToPersonalCalendar");
		string year = Option(add, "Year");
		Assert.Contains("Date Added to Calendar", await Submit(stu, add, null, ("Category", Option(add, "Category", "Reminder")), ("Year", year), ("Month", "2"),
			("Date", "15"), ("Hour", "9"), ("Minute", "30"), ("Title", "Lab notebook due"), ("Text", "Bring it"), ("Forewarn", "0")));
		// The day is midnight UTC on March 15 of the chosen year, in Unix milliseconds. It is
		// appended to each calendar command to pick the day shown.
		long day = new DateTimeOffset(int.Parse(year), 3, 15, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
		foreach (string view in new[] { "DailyCalendar", "WeeklyCalendar", "MonthlyCalendar" })
			Assert.Contains("Lab notebook due", await stu.GetStringAsync("Default.aspx?" + view + day));
		Assert.Contains("March 15, " + year, await stu.GetStringAsync("Default.aspx?MonthlyCalendar" + day));
		Assert.Contains("Bring it", await stu.GetStringAsync("Default.aspx?DailyCalendar" + day));
	}

	[Fact]
	public async Task AStudentIsRefusedTheEditorsAndEntriesWithoutCategoryOrTitleAreRefused()
	{
		var (ina, stu) = await Course("sy3");
		// A student on the roster is refused both the syllabus editor and the calendar editor.
		Assert.Contains("Syllabus Access Denied", await stu.GetStringAsync("Default.aspx?EditSyllabus"));
		Assert.Contains("Calendar Access Denied", await stu.GetStringAsync("Default.aspx?EditCalendar"));
		// Posting an empty Category to the insert menu is refused with its own message.
		Assert.Contains("no category was specified", await Submit(ina, await ina.GetStringAsync("Default.aspx?InsertEvent-1"), null, ("Category", "")));
		// a holiday's text is optional
		string insertDate = await ina.GetStringAsync("Default.aspx?InsertDate-1");
		string holiday = await Submit(ina, insertDate, null, ("Category", Option(insertDate, "Category", "Holiday")));
		Assert.Contains("Spring Break", await Submit(ina, holiday, null, ("Year", Option(holiday, "Year")), ("Month", "2"), ("Date", "20"), ("Hour", "0"),
			("Minute", "0"), ("Second", "0"), ("Title", "Spring Break"), ("Text", "")));
		string add = await stu.GetStringAsync("Default.aspx?AddToPersonalCalendar");
		// The personal calendar entry has every other field filled, and only its empty Title gets
		// it refused.
		Assert.Contains("no title was entered", await Submit(stu, add, null, ("Category", "1"), ("Year", Option(add, "Year")), ("Month", "2"),
			("Date", "15"), ("Hour", "9"), ("Minute", "30"), ("Title", ""), ("Text", ""), ("Forewarn", "0")));
	}
}
