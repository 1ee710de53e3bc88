/*
 * Drives Serf's import, export, backpack and roster pages end to end, with one HttpClient per
 * logged-on user. Each step reads a page, picks a link or menu option on it by its visible label,
 * submits that form and feeds the returned page into the next step, so the steps must run in
 * order. The Instructor helper prepares an administrator and an instructor with two courses. A
 * per-test tag keeps titles, users and courses apart on the shared site. Get builds each request
 * with query canonicalization turned off.
 */
using System.Text.RegularExpressions;

namespace Serf.Tests;

// Import and export, backpacks and roster import, through the pages a user reaches (forms read by Pages, RecordsTests.cs).
[Collection("Serf")]
public class ImportExportTests(SerfSite site)
{
	[Fact]
	public async Task ExportedExamImportsIntoAnotherCourseWithTheSameItems()
	{
		// The tag "iemx" yields the instructor iemxi and the courses IEMX-101 and IEMX-102, so the
		// export can later be imported into the second course.
		var (admin, ivy) = await Instructor("iemx");
		// The returned page is the new exam's editor, which later steps reuse to reach its pool
		// and section links.
		string exam = await Submit(ivy, await Get(ivy, Link(await Get(ivy, "AuthorModuleMenu"), "CreateExam", "exam")), "createExam", ("Title", "iemx Quiz"));
		string pool = await Submit(ivy, await Get(ivy, Link(exam, "CreatePool", "Create a Pool")), "createPool", ("Title", "iemx Pool"));
		string item = await Get(ivy, Link(await Get(ivy, Link(pool, "InsertPoolItem", "Insert")), "CreateItem", "create a new item"));
		await Submit(ivy, item, "createItemForPool", ("Title", "Nucleus TF"), ("Category", "13"));
		string section = await Get(ivy, Link(exam, "InsertSection", "Add a Section"));
		// The section draws on the pool just made, picked from the section form's pool menu by its
		// label.
		await Submit(ivy, section, "insertSection", ("Title", "Organelles"), ("Weight", "1"), ("PoolID", Option(section, "PoolID", ": iemx Pool")));

		string choose = await Submit(ivy, await Get(ivy, "InstructorExport"), "exportObject", ("ExportObject", "Examination"));
		string exported = await Submit(ivy, choose, "exportModule", ("ModuleID", Option(choose, "ModuleID", ": iemx Quiz")));
		// The export result page links to the exported text file; the regex captures the first
		// http address ending in .txt and the file is fetched directly.
		string file = await ivy.GetStringAsync(Regex.Match(exported, "href=\"(http[^\"]*\\.txt)\"").Groups[1].Value);
		Assert.StartsWith("Serf Exported Module", file);

		// Switching Ivy to IEMX-102 before the import means the copy lands in a different course
		// from the original.
		await Get(ivy, Link(await Get(ivy, "SwitchCourse"), "switchCourse", "IEMX-102"));
		string import = await Submit(admin, await Get(admin, "ImportModuleMenu"), "importObject", ("ImportObject", "Examination"));
		// The administrator names Ivy as owner through the OwnerID menu, so the imported copy
		// shows up in Ivy's module menu.
		Assert.Contains("has been imported into ModuleID", await Pages.Upload(admin, import, "importModule", "ImportFrom", "quiz.txt", file,
			("OwnerID", Option(import, "OwnerID", "iemx, Ivy--")), ("Title", "iemx Copy")));

		string menu = await Get(ivy, "AuthorModuleMenu");
		string copy = await Submit(ivy, menu, "editModule", ("ExamID", Option(menu, "ExamID", ": iemx Copy")));
		Assert.Contains("Organelles", copy);
		// The copy's selected pool has a different ID from the original pool, which shows the
		// import made a new pool rather than pointing at the old one.
		Assert.NotEqual(Option(section, "PoolID", ": iemx Pool"), Regex.Match(copy, "<option value=\"(\\d+)\" selected>Pool").Groups[1].Value);
		string copiedPool = Text(await Get(ivy, Link(copy, "EditPoolAtItem", "")));
		Assert.Contains("Editing Pool iemx Pool", copiedPool);
		// The copied pool keeps the item's title and its true/false type.
		Assert.Contains("True False Type Nucleus TF", copiedPool);
	}

	// no panel links to the backpack's own pages: the instructor opens Default.aspx?uploadToBackpack as the
	// backpack pages link each other
	[Fact]
	public async Task BackpackTakesAnUploadShowsItAndServesItBack()
	{
		var (_, ivy) = await Instructor("iebp");
		// The upload goes into the "labs" subfolder, and the result page reports the stored path
		// as labs/cells.txt.
		string up = await Pages.Upload(ivy, await Get(ivy, "uploadToBackpack"), "UploadToBackpack", "UploadedFile", "cells.txt", "cell data 42\n", ("Directory", "labs"));
		Assert.Contains("labs/cells.txt", up);
		string bag = await Get(ivy, Link(up, "ViewBackpack", "View Backpack"));
		string folder = await Get(ivy, Link(bag, "ViewBackpackItem", "[labs]"));
		// Following the folder link and then the file link returns exactly the uploaded text,
		// trailing newline included.
		Assert.Equal("cell data 42\n", await Get(ivy, Link(folder, "ViewBackpackItem", "cells.txt")));

		// download into the backpack: Serf fetches the address itself (here its own logon page)
		string down = await Submit(ivy, await Get(ivy, Link(bag, "downloadToBackpack", "Download")), "DownloadToBackpack",
			("WebAddress", site.Url + "Default.aspx"), ("Filename", "logon.html"), ("Directory", "web"));
		Assert.Contains("File Downloaded Successfully", down);
		string web = await Get(ivy, Link(await Get(ivy, "ViewBackpack"), "ViewBackpackItem", "[web]"));
		// The stored file is compared with what a fresh, logged-off browser gets from the same
		// logon page, which shows the server fetched and saved the page itself.
		Assert.Equal(await site.NewBrowser().GetStringAsync("Default.aspx"), await Get(ivy, Link(web, "ViewBackpackItem", "logon.html")));
	}

	[Fact]
	public async Task SystemBackpackDatasetIsCreatedListedAndDeleted()
	{
		var (admin, _) = await Instructor("iesb");
		// Logging on as SerfAdmin returns the control panel; its Backpacks link opens the menu
		// whose Create, List and Delete links are used below.
		string menu = await Get(admin, Link(await SerfSite.LogOn(admin, "SerfAdmin", "Serf"), "SysBackpacks", "Backpacks"));
		string create = await Get(admin, Link(menu, "CreateDataset", "Create"));
		Assert.Contains("New Dataset Created", await Submit(admin, create, "createDataset", ("OwnerID", Option(create, "OwnerID", "iesb, Ivy--")), ("Title", "iesb Data")));
		Assert.Contains("iesb Data", await Get(admin, Link(menu, "ListDatasets", "List")));
		string delete = await Get(admin, Link(menu, "DeleteDataset", "Delete"));
		Assert.Contains("Dataset Deleted", await Submit(admin, delete, "deleteDataset", ("DatasetID", Option(delete, "DatasetID", "iesb Data"))));
		// After deletion the list is requested directly by command, so the check does not rely on
		// an earlier page.
		Assert.DoesNotContain("iesb Data", await Get(admin, "ListDatasets"));
	}

	[Fact]
	public async Task RosterIsImportedFromAFileOfNamesAndTickets()
	{
		var admin = site.NewBrowser();
		string form = await Get(admin, Link(await SerfSite.LogOn(admin, "SerfAdmin", "Serf"), "ImportRoster", "Roster"));
		// RosterFields maps comma-separated fields 1, 2 and 3 to first name, last name and ticket.
		string done = Text(await Pages.Upload(admin, form, "importRoster", "ImportFrom", "class.csv", "Rita,Rost,T-917-1\nOtto,Rost,T-917-2\n", RosterFields("iero Roster")));
		// The hyphens in the file's tickets do not appear in the result: T-917-1 is reported as
		// T9171.
		Assert.Contains("Serf created a new student named Rita Rost with the ticket T9171.", done);
		Assert.Contains("Serf created a new student named Otto Rost with the ticket T9172.", done);
		Assert.Contains("All done; the roster named \"iero Roster\" has the Serf RosterID", done);
		Assert.Contains("iero Roster", await Get(admin, "ListRosters"));
		string again = Text(await Pages.Upload(admin, form, "importRoster", "ImportFrom", "class.csv", "Rita,Rost,T-917-1\n", RosterFields("iero Roster 2")));
		// Importing a ticket that already exists puts the existing user on the new roster instead
		// of creating another student.
		Assert.Contains("A user with the Ticket T9171 already existed, so that user was placed on the roster.", again);
		// a file whose last line has no line break still gives its last student
		string last = Text(await Pages.Upload(admin, form, "importRoster", "ImportFrom", "class.csv", "Rita,Rost,T-917-1\nUna,Rost,T-917-3", RosterFields("iero Roster 3")));
		Assert.Contains("Serf created a new student named Una Rost with the ticket T9173.", last);
	}

	// the roster holds Sam and Dan; the file lists Sam and Ned, a new ticket
	[Fact]
	public async Task DropAddWizardAddsAndDropsToMatchTheFile()
	{
		var admin = await CourseSteps.Admin(site);
		await CourseSteps.NewCourse(admin, "IEDA", await CourseSteps.NewUser(admin, "Instructor", "iedains"));
		foreach (var (first, ticket) in new[] { ("Sam", "T9191"), ("Dan", "T9192") })
			await SerfSite.Post(admin, "createAddStudentToRoster", ("FirstName", first), ("LastName", "Ieda"), ("Ticket", ticket));
		string form = await Get(admin, "DropAddWizard");
		// RosterFields("")[2..] drops the Title and OwnerID pairs and keeps the nine field
		// settings, and the existing roster is chosen by RosterID. The file keeps Sam, adds Ned
		// and leaves out Dan.
		await Pages.Upload(admin, form, "dropAddWizard", "ImportFrom", "class.csv", "Sam,Ieda,T9191\nNed,Ieda,T9193\n",
			[.. RosterFields("")[2..], ("RosterID", Option(form, "RosterID", "IEDA Roster"))]);
		string roster = Text(await Get(admin, "ViewRoster"));
		Assert.Contains("Ieda Sam T9191", roster);
		Assert.Contains("Ieda Ned T9193", roster);
		Assert.DoesNotContain("Dan", roster);
	}

	// the Serf Default Style exported, its ScreenBG changed in the file, imported from the control panel's Import Style form
	[Fact]
	public async Task StyleImportedFromAnEditedExportKeepsTheEdit()
	{
		var admin = site.NewBrowser();
		string panel = await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		// A local helper, so the original style and the imported one are exported and scraped the
		// same way.
		async Task<string> Export(string title)
		{
			string choose = await Get(admin, "ExportStyle");
			string exported = await Submit(admin, choose, "exportStyle", ("StyleID", Option(choose, "StyleID", title)));
			return await admin.GetStringAsync(Regex.Match(exported, "href=\"(http[^\"]*\\.txt)\"").Groups[1].Value);
		}
		// Only the word after "Parameter: ScreenBG ... Value:" is replaced; ${1} puts the captured
		// prefix back, so the rest of the export file stays unchanged.
		string file = Regex.Replace(await Export("Serf Default Style"), "(Parameter: ScreenBG\\s+Value: )\\w+", "${1}abcdef");
		Assert.Contains("has been imported", await Pages.Upload(admin, await Get(admin, Link(panel, "ImportStyle")), "importStyle", "ImportFrom", "style.txt", file,
			("OwnerID", "1"), ("Title", "iest Style")));
		// Exporting the imported style shows the edited value, so the import kept the change.
		Assert.Matches("Parameter: ScreenBG\\s+Value: abcdef", await Export("iest Style"));
	}

	[Fact]
	public async Task ImportsRefuseABadFileABlankTitleAndATakenRosterName()
	{
		var (admin, ivy) = await Instructor("ieer");
		// A blank exam title is refused on the instructor's own create form.
		Assert.Contains("Module Not Created", await Submit(ivy, await Get(ivy, "CreateExam"), "createExam", ("Title", "")));
		string import = await Submit(admin, await Get(admin, "ImportModuleMenu"), "importObject", ("ImportObject", "Examination"));
		(string, string) owner = ("OwnerID", Option(import, "OwnerID", "ieer, Ivy--"));
		// A file that lacks the export header is rejected before any module is made.
		Assert.Contains("First line of header invalid", await Pages.Upload(admin, import, "importModule", "ImportFrom", "notes.txt", "just notes\n", owner, ("Title", "ieer Bad")));
		Assert.Contains("A field was left blank on the Module Import form", await Pages.Upload(admin, import, "importModule", "ImportFrom", "notes.txt", "x\n", owner, ("Title", "")));
		// Neither refused import left a module behind in Ivy's menu.
		Assert.DoesNotContain("ieer Bad", await Get(ivy, "AuthorModuleMenu"));

		string roster = await Get(admin, "ImportRoster");
		string csv = "Ed,Err,T-918-1\n";
		// An extra TicketArrivalOrder of 1 is appended, which clashes with FirstNameArrivalOrder
		// 1, and the import refuses non-unique arrival orders.
		Assert.Contains("unique arrival order", await Pages.Upload(admin, roster, "importRoster", "ImportFrom", "c.csv", csv, [.. RosterFields("ieer R"), ("TicketArrivalOrder", "1")]));
		Assert.Contains("Roster Import Results", await Pages.Upload(admin, roster, "importRoster", "ImportFrom", "c.csv", csv, RosterFields("ieer R")));
		// The same title a second time is refused, because the previous line already created a
		// roster with it.
		Assert.Contains("already in use", await Pages.Upload(admin, roster, "importRoster", "ImportFrom", "c.csv", csv, RosterFields("ieer R")));
	}

	[Fact]
	public async Task BackpackKeepsToItsOwnersFolder()
	{
		var (_, ivy) = await Instructor("iebo");
		// A second instructor is needed to test access to a backpack folder someone else owns.
		var (_, other) = await Instructor("iebz");
		string form = await Get(ivy, "uploadToBackpack");
		// A directory that climbs out with ".." is refused.
		Assert.Contains("not inside your backpack", await Pages.Upload(ivy, form, "UploadToBackpack", "UploadedFile", "x.txt", "x", ("Directory", "../escape")));
		Assert.Contains("File Uploaded Successfully", await Pages.Upload(ivy, form, "UploadToBackpack", "UploadedFile", "x.txt", "x", ("Directory", "")));
		string up = await Pages.Upload(ivy, form, "UploadToBackpack", "UploadedFile", "mine.txt", "mine", ("Directory", "own"));
		string item = Link(await Get(ivy, Link(up, "ViewBackpack", "View Backpack")), "ViewBackpackItem", "[own]");
		// Ivy's folder link, opened by the other instructor, is refused on ownership grounds.
		Assert.Contains("you do not own it", await Get(other, item));
	}

	// the page of a command, sent as a browser sends it (backpack links hold a backslash, which a browser leaves as it is)
	async Task<string> Get(HttpClient browser, string command) => await (await browser.GetAsync(new Uri(site.Url + "Default.aspx?" + command,
		new UriCreationOptions { DangerousDisablePathAndQueryCanonicalization = true }))).Content.ReadAsStringAsync();

	// the Import a Roster form's fields for lines of first name, last name and ticket parted by commas
	static (string, string)[] RosterFields(string title) =>
	[
		("Title", title), ("OwnerID", "1"),
		("FirstNameArrivalOrder", "1"), ("FirstNameFieldNumber", "1"), ("FirstNameBreaker", ","),
		("LastNameArrivalOrder", "2"), ("LastNameFieldNumber", "2"), ("LastNameBreaker", ","),
		("TicketArrivalOrder", "3"), ("TicketFieldNumber", "3"), ("TicketBreaker", ","),
	];

	// SerfAdmin makes the instructor Ivy <tag> (user name <tag>i) with two courses, <TAG>-101 and <TAG>-102, each with
	// a syllabus of its own, through the system forms; both browsers are logged on
	async Task<(HttpClient admin, HttpClient instructor)> Instructor(string tag)
	{
		// Separate browsers keep the administrator's and the instructor's logons apart.
		HttpClient admin = site.NewBrowser(), ivy = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		await Submit(admin, await Get(admin, "CreateInstructor"), "createInstructor", ("FirstName", "Ivy"), ("LastName", tag), ("SerfName", tag + "i"), ("Password", "pw"));
		// Each course gets its own syllabus, created just before it, because the course form
		// selects a syllabus by its title.
		foreach (string number in new[] { "101", "102" })
		{
			string syllabus = await Get(admin, "CreateSyllabus");
			// The owner menu is matched by the label prefix "<tag>, Ivy--", while the course
			// form's instructor menu on the next lines uses "<tag>, Ivy --" with a space.
			await Submit(admin, syllabus, "createSyllabus", ("OwnerID", Option(syllabus, "OwnerID", tag + ", Ivy--")), ("Title", tag + " " + number));
			string course = await Get(admin, "CreateCourse");
			// The prefix is the tag in capitals, so the tag "iemx" gives the courses IEMX-101 and
			// IEMX-102.
			Assert.Contains("New Course Created", await Submit(admin, course, "createCourse", ("Prefix", tag.ToUpper()), ("Suffix", number), ("Section", "1"),
				("Term", "F26"), ("Title", tag + " course"), ("Instructor", Option(course, "Instructor", tag + ", Ivy --")),
				("Syllabus", Option(course, "Syllabus", tag + " " + number))));
		}
		// The instructor logs on only after both courses exist, and the logon uses the password
		// set in createInstructor.
		await SerfSite.LogOn(ivy, tag + "i", "pw");
		return (admin, ivy);
	}
}
