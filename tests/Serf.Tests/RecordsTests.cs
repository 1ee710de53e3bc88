/*
 * Drives the records pages end to end over HTTP. Each test that builds a class passes a tag of its
 * own to Class.Create, so its users, course and events have names of their own. Class.Create has
 * SerfAdmin make an instructor, two students, a roster, a syllabus and a course, has the
 * instructor add the events, and leaves all four users logged on in separate HttpClient browsers.
 * Tests then grade through QuickGrade or the grading forms and read results back through Gradebook
 * and Row. Pages.Upload posts a form together with a file field.
 */
using System.Text.RegularExpressions;

namespace Serf.Tests;

// The records area (gradebook, grading, personal grades, statistics, activity): each job through the pages a user
// reaches, on a class of its own that SerfAdmin sets up through the system forms.
[Collection("Serf")]
public class RecordsTests(SerfSite site)
{
	// Lab Report (weight 10) and Problem Set (weight 20): Sam gets A (96) and 90%, so (960 + 1800) / 30 = 92.0%, A-;
	// Tess gets 70% and 15 points of 20 (75%), so (700 + 1500) / 30 = 73.3%, C-.
	[Fact]
	public async Task ClassGradebookWeighsRecordedScoresIntoPercentAndLetter()
	{
		var k = await Class.Create(site, "rtgb", ("Lab Report", 10), ("Problem Set", 20));
		// Sam's Lab Report gets a letter from the letter menu, and Tess's gets a percent from the
		// percent menu.
		await k.QuickGrade("Lab Report", ("Sam", "A", null), ("Tess", null, "70"));
		// Tess's "pt15" goes to the points field, giving 15 of Problem Set's weight 20.
		await k.QuickGrade("Problem Set", ("Sam", null, "90"), ("Tess", "pt15", null));
		string book = await k.Gradebook();
		// With both events graded, the count reads 2 of 2 and the final letter equals the average
		// letter.
		Assert.Equal(["2 of 2", "A-", "92.0%", "A-"], k.Row(book, "Sam"));
		Assert.Equal(["2 of 2", "C-", "73.3%", "C-"], k.Row(book, "Tess"));
	}

	[Fact]
	public async Task QuickGradesRecordTheChosenGradeOfEachStudent()
	{
		var k = await Class.Create(site, "rtqg", ("Essay", 10));
		// QuickGrade returns the page answering the SubmitQuickGrades post, which reports each
		// assignment in words and echoes the percent 64 as it was given.
		string result = await k.QuickGrade("Essay", ("Sam", "B+", null), ("Tess", null, "64"));
		Assert.Contains("Sam Able was assigned a grade of B+.", result);
		Assert.Contains("Tess Baker was assigned a grade of 64.", result);
		string book = await k.Gradebook();
		// A B+ picked from the letter menu is stored as 89.0%, and 64% lands on D, the lowest
		// percent of D in LetterGradesFollowTheBoundariesOfThePercents.
		Assert.Equal(["1 of 1", "B+", "89.0%", "B+"], k.Row(book, "Sam"));
		Assert.Equal(["1 of 1", "D", "64.0%", "D"], k.Row(book, "Tess"));
	}

	[Fact]
	public async Task GradingAnEventFromTheStudentsGradesPageRecordsTheGrade()
	{
		var k = await Class.Create(site, "rtge", ("Field Notes", 10));
		// The instructor follows the link on Sam's name in the gradebook to his grades page, then
		// the GradeEvent link of Field Notes to reach the grading form.
		string grades = await k.Get(k.Instructor, Link(await k.Gradebook(), "ListGradesFor", "Able, Sam"));
		string form = await k.Get(k.Instructor, Link(grades, "GradeEvent", "Field Notes"));
		Assert.Contains("assign a grade to the student named Sam Able", form);
		string[] scheduling = Link(form, "Scheduling1.").Split('.'); // Scheduling1.<event>.<event type>.<student>.<course>.<syllabus>
		// Element 2 after Scheduling1 is the event type; replacing it with markup checks that the
		// page echoes it HTML-encoded, followed by ~2, inside its Grade form link.
		scheduling[2] = "<b>8</b>";
		Assert.Contains(".&lt;b&gt;8&lt;/b&gt;~2\">Grade form", await k.Get(k.Instructor, string.Join(".", scheduling)));
		// 81 lies between B-'s 80 and B's 84, so both the recorded page and the gradebook show B-.
		string done = await Submit(k.Instructor, form, "SubmitGrade", ("Text", "Neat work"), ("Percent", "81"));
		Assert.Contains("Grade Recorded", done);
		Assert.Contains("Final Grade: B-", done);
		Assert.Equal(["1 of 1", "B-", "81.0%", "B-"], k.Row(await k.Gradebook(), "Sam"));
	}

	// Sam already has A on Lab Report; auto-complete with F fills only the blanks: Sam (960 + 59 * 20) / 30 = 71.3%.
	[Fact]
	public async Task AutoCompleteFillsOnlyTheBlankGradesOfTheClass()
	{
		var k = await Class.Create(site, "rtac", ("Lab Report", 10), ("Problem Set", 20));
		await k.QuickGrade("Lab Report", ("Sam", "A", null));
		// Automated grading is reached from a student's grading page, and it names Tess as the
		// current student because her grades page was the one opened.
		string grades = await k.Get(k.Instructor, Link(await k.Gradebook(), "ListGradesFor", "Baker, Tess"));
		string grading = await k.Get(k.Instructor, Link(grades, "GradeEvent", "Problem Set"));
		string form = await k.Get(k.Instructor, Link(grading, "AutoCompleteGrading", "Automated Grading"));
		Assert.Contains("Current Student (Tess Baker)", form);
		// Scope All with letter F fills three blanks: Sam's Problem Set and both of Tess's events.
		// Sam's A on Lab Report stays as it was.
		string done = await Submit(k.Instructor, form, "autoCompleteGrades", ("Scope", "All"), ("LetterGrade", "F"));
		Assert.Contains("The total number of grades recorded is 3.", done);
		string book = await k.Gradebook();
		Assert.Equal(["2 of 2", "C-", "71.3%", "C-"], k.Row(book, "Sam"));
		// F is stored as 59.0%, so Tess gets (590 + 1180) / 30 = 59.0% and a final of F.
		Assert.Equal(["2 of 2", "F", "59.0%", "F"], k.Row(book, "Tess"));
	}

	[Fact]
	public async Task StudentSeesOwnGradesAndTheGradeSoFar()
	{
		var k = await Class.Create(site, "rtpg", ("Quiz One", 10), ("Quiz Two", 10));
		// Only Quiz One is graded. B counts as 86.0%, and Quiz Two stays blank, so the page gives
		// a current average instead of a final grade.
		await k.QuickGrade("Quiz One", ("Sam", "B", null));
		// Students[0] is Sam's browser, logged on at the end of Class.Create, so PersonalGrades
		// shows his own record.
		string own = await k.Get(k.Students[0], "PersonalGrades");
		Assert.Contains("for the work done by Sam Able", own);
		Assert.Contains("cannot be computed because some of your assignments do not have grades yet", Text(own));
		Assert.Contains("your current average in the course is 86.0%, and therefore your current grade in this class is B.", Text(own));
		// Tess appears nowhere on the page, because a student's view holds no one else's grades.
		Assert.DoesNotContain("Tess", own);
	}

	// A Web query assignment answered by Sam is one submission of two students in the class's range of dates,
	// and none in a range that ends before it.
	[Fact]
	public async Task TypeIndexingWizardHidesATypeFromTheDetailedIndex()
	{
		// Pond Survey is made in the default category 8, which is the wizard's Type8 menu.
		var k = await Class.Create(site, "rtti", ("Pond Survey", 10));
		Assert.Contains("Pond Survey", await k.Get(k.Students[0], "DetailedIndex"));
		string wizard = await k.Get(k.Instructor, "TypeIndexWizard");
		// The Type8 menu is set to the value of its Hidden option and the wizard is run. After
		// that, Sam's detailed index no longer lists the event.
		Assert.Contains("Type Indexing Succeeded", await Submit(k.Instructor, wizard, "RunTypeIndexWizard", ("Type8", Option(wizard, "Type8", "Hidden"))));
		Assert.DoesNotContain("Pond Survey", await k.Get(k.Students[0], "DetailedIndex"));
	}

	[Fact]
	public async Task SystemStaffCountSubmissionsBetweenTwoDates()
	{
		// The three-field Create overload gives the Web Query event category 9 and weight 0.
		var k = await Class.Create(site, "rtsd", ("Web Query", 0, 9));
		string submit = await k.Get(k.Students[0], "SubmitAssignments");
		// Picking Web Query from the student's assignment menu leads to the answer form, which
		// both of the following posts submit.
		string answer = await Submit(k.Students[0], submit, "SubmitAssignment", ("Assignments", Option(submit, "Assignments", "Web Query")));
		await Submit(k.Students[0], answer, "SubmitWebAssignment", ("Answer", "Cells divide."));
		// a second answer whose commentary fails the HTML check leaves the first one
		await Submit(k.Students[0], answer, "SubmitWebAssignment", ("Answer", "Cells split."), ("Commentary", "see</i>"));

		// LogOn on the Admin browser returns the control panel, whose Records link opens the
		// statistics form.
		string records = await k.Get(k.Admin, Link(await SerfSite.LogOn(k.Admin, "SerfAdmin", "Serf"), "Records", "Records"));
		// The course option is matched by its code: the tag in capitals, 101, section 1 and term
		// F26.
		string course = Option(records, "CourseID", "RTSD-101-1-F26");
		int year = DateTime.Now.Year;
		// Months are counted from 0, so EndMonth 11 with date 31 at 23:59 closes the range at the
		// last minute of December of this year.
		string inRange = await Submit(k.Admin, records, "viewSubmissionStatistics", ("CourseID", course), ("BeginYear", "2019"),
			("EndYear", year.ToString()), ("EndMonth", "11"), ("EndDate", "31"), ("EndHour", "23"), ("EndMinute", "59"));
		Assert.Contains("Assignment Submission Metrics", inRange);
		// One of the class's two students submitted, which gives 50.0% in the row of instructor
		// Ina rtsd.
		Assert.Contains("Ina rtsd 1 1 2 1 50.0%", Text(inRange));
		// This range closes at the end of 2019, so a submission made in the current year falls
		// outside it and the course has no row.
		string before = await Submit(k.Admin, records, "viewSubmissionStatistics", ("CourseID", course), ("BeginYear", "2019"), ("BeginMonth", "0"),
			("BeginDate", "1"), ("EndYear", "2019"), ("EndMonth", "11"), ("EndDate", "31"));
		Assert.DoesNotContain("Ina rtsd", before);
	}

	[Fact]
	public async Task ActivityReportShowsEachStudentsHits()
	{
		var k = await Class.Create(site, "rtar", ("Reading", 10));
		// These are two more requests by Sam after his logon; Tess makes none beyond her logon.
		await k.Get(k.Students[0], "PersonalGrades");
		await k.Get(k.Students[0], "SubmitAssignments");
		// The report form is reached through the gradebook's view statistics link.
		string form = await k.Get(k.Instructor, Link(await k.Gradebook(), "ViewStudentActivityReport", "view statistics"));
		int year = DateTime.Now.Year;
		// The range runs from January 1 at 00:00 to December 31 at 23:59 of this year, with months
		// counted from 0.
		string report = await Submit(k.Instructor, form, "viewStudentActivityReport", ("BeginYear", year.ToString()), ("BeginMonth", "0"),
			("BeginDate", "1"), ("BeginHour", "0"), ("BeginMinute", "0"), ("EndYear", year.ToString()), ("EndMonth", "11"), ("EndDate", "31"), ("EndHour", "23"), ("EndMinute", "59"));
		Assert.Contains("Whole Class Activity Report", report);
		// Tess has 1 hit and Sam 3, two more for his two extra pages; the grand totals add these
		// to 2 and 4.
		Assert.Matches(@"Able, Sam 1 \d\d:\d\d:\d\d 3 ", Text(report));
		Assert.Matches(@"Baker, Tess 1 \d\d:\d\d:\d\d 1 ", Text(report));
		Assert.Matches(@"Grand Totals 2 \d\d:\d\d:\d\d 4 ", Text(report));
	}

	[Fact]
	public async Task SystemStaffRecordsViewOffersEveryCourseInstructorAndStudent()
	{
		var k = await Class.Create(site, "rtsv", ("Reading", 10));
		// This is a second LogOn on a browser already logged on in Class.Create; the page it
		// returns carries the Records link.
		string panel = await SerfSite.LogOn(k.Admin, "SerfAdmin", "Serf");
		string records = await k.Get(k.Admin, Link(panel, "Records", "Records"));
		Assert.Contains("View Submission Statistics", records);
		// The menus list the course as code and title, and each user as last name, first name and
		// user name.
		Assert.NotNull(Option(records, "CourseID", "RTSV-101-1-F26: rtsv class"));
		Assert.NotNull(Option(records, "InstructorID", "rtsv, Ina -- rtsvi"));
		Assert.NotNull(Option(records, "StudentID", "Able, Sam -- rtsv1"));
	}

	// The letter boundaries (a grade covers the percents above the next lower letter's, up to its own), weights,
	// points, ungrading and missing grades, each seen in the gradebook of one student regraded in turn.
	[Fact]
	public async Task LetterGradesFollowTheBoundariesOfThePercents()
	{
		var k = await Class.Create(site, "rtlb", ("Test", 10));
		// Each pair is a percent and the letter it must yield. 97 to 100 give A+, 94 to 96 give A,
		// 90 to 93 give A-, and 59 down to 0 give F.
		foreach (var (percent, letter) in new[] { ("100", "A+"), ("97", "A+"), ("96", "A"), ("94", "A"), ("93", "A-"), ("90", "A-"),
			("89", "B+"), ("84", "B"), ("80", "B-"), ("74", "C"), ("70", "C-"), ("67", "D+"), ("64", "D"), ("60", "D-"), ("59", "F"), ("0", "F") })
		{
			// The same Sam and Test are regraded on each pass, so each gradebook shows only the
			// latest percent.
			await k.QuickGrade("Test", ("Sam", null, percent));
			// A percent of 0 leaves the Percent cell as &nbsp while the letters still read F. Any
			// other percent shows with one decimal; for example, 97 shows as 97.0%.
			Assert.Equal(["1 of 1", letter, percent == "0" ? "&nbsp" : percent + ".0%", letter], k.Row(await k.Gradebook(), "Sam"));
		}
	}

	[Fact]
	public async Task MissingGradesLeaveTheFinalGradeIncomplete()
	{
		// Before any grade, Sam's row reads 0 of 2, with empty average and percent cells and a
		// final of I.
		var k = await Class.Create(site, "rtmg", ("Lab", 10), ("Exam", 30));
		Assert.Equal(["0 of 2", "&nbsp;", "&nbsp", "I"], k.Row(await k.Gradebook(), "Sam"));
		await k.QuickGrade("Exam", ("Sam", "C", null), ("Tess", "I", null));
		string book = await k.Gradebook();
		// With Lab still blank, the average shows the Exam alone and the final stays I.
		Assert.Equal(["1 of 2", "C", "76.0%", "I"], k.Row(book, "Sam"));
		Assert.Equal(["0 of 2", "&nbsp;", "&nbsp", "I"], k.Row(book, "Tess"));
		// pt5 gives Lab 5 points of its weight 10, which is 50%. So (10 × 50 + 30 × 76) / 40 =
		// 2780 / 40 = 69.5%, below C-'s 70, hence D+.
		await k.QuickGrade("Lab", ("Sam", "pt5", null));
		Assert.Equal(["2 of 2", "D+", "69.5%", "D+"], k.Row(await k.Gradebook(), "Sam"));
		// U clears Sam's Exam grade and leaves only Lab's 50%: one of two graded, F, and again a
		// final of I.
		await k.QuickGrade("Exam", ("Sam", "U", null));
		Assert.Equal(["1 of 2", "F", "50.0%", "I"], k.Row(await k.Gradebook(), "Sam"));
	}

	// Sam's comment on a question (posted as the comment form posts it) is hidden from View Comments, then shown again
	[Fact]
	public async Task CommentIsHiddenAndShownAgain()
	{
		var k = await Class.Create(site, "rtcm", ("Quiz", 10));
		// The link to Sam's grades carries his user, course and syllabus IDs after the
		// ListGradesFor prefix, which the slice drops.
		string[] ids = Link(await k.Gradebook(), "ListGradesFor", "Able, Sam")["ListGradesFor".Length..].Split('.'); // user, course, syllabus
		// The comment is posted from Sam's browser so that it is his; the remaining IDs are fixed
		// at 1.
		await SerfSite.Post(k.Students[0], "CommentOnExamQuestion", ("UserID", ids[0]), ("CourseID", ids[1]), ("SyllabusID", ids[2]), ("ModuleID", "1"),
			("Section", "1"), ("ItemID", "1"), ("EventID", "1"), ("Round", "1"), ("Try", "1"), ("Position", "1"), ("PoolID", "1"), ("Comment", "Question 1 is unclear (rtcm)."));
		string comments = await k.Get(k.Instructor, "ViewComments");
		Assert.Contains("Question 1 is unclear (rtcm).", comments);
		// Following the first HideComment link hides Sam's comment, the class's only one, hence
		// the message that all are hidden.
		string hidden = await k.Get(k.Instructor, Link(comments, "HideComment"));
		Assert.Contains("All of the comments are hidden.", hidden);
		// Following ShowAllComments on that page brings the comment text back.
		Assert.Contains("Question 1 is unclear (rtcm).", await k.Get(k.Instructor, Link(hidden, "ShowAllComments")));
	}

	[Fact]
	public async Task StudentsAreDeniedStatistics()
	{
		var k = await Class.Create(site, "rtsd2", ("Lab", 10));
		// A student posts every field the statistics form takes, straight to the command, and is
		// still refused.
		Assert.Contains("Statistics Denied", await SerfSite.Post(k.Students[0], "viewSubmissionStatistics", ("BeginYear", "2019"), ("BeginMonth", "0"),
			("BeginDate", "1"), ("BeginHour", "0"), ("BeginMinute", "0"), ("EndYear", "2019"), ("EndMonth", "0"), ("EndDate", "2"), ("EndHour", "0"),
			("EndMinute", "0"), ("CourseID", "0"), ("InstructorID", "0"), ("StudentID", "0")));
	}

	[Fact]
	public async Task StatisticsNeedAllDatesAndAStartBeforeTheEnd()
	{
		var admin = site.NewBrowser();
		// No class is made here; SerfAdmin's Records page, opened in a fresh browser, supplies the
		// form.
		string records = await admin.GetStringAsync("Default.aspx?" + Link(await SerfSite.LogOn(admin, "SerfAdmin", "Serf"), "Records", "Records"));
		// An end year earlier than the begin year is refused.
		Assert.Contains("chronologically earlier than the start date",
			await Submit(admin, records, "viewSubmissionStatistics", ("BeginYear", "2019"), ("EndYear", "2018")));
		// An empty EndMinute is refused as a blank field.
		Assert.Contains("was left blank", await Submit(admin, records, "viewSubmissionStatistics", ("EndMinute", "")));
	}

	// SerfAdmin makes an instructor "Ina <tag>", students Sam Able and Tess Baker, a roster, a syllabus and the course
	// <TAG>-101-1-F26 through the system forms; the instructor puts the graded events into the syllabus.
	sealed class Class
	{
		/// <summary>
		/// Admin is SerfAdmin's browser, Instructor is Ina's, and Students[0] and Students[1] are
		/// Sam's and Tess's.
		/// </summary>
		public HttpClient Admin, Instructor;
		public HttpClient[] Students;
		/// <summary>
		/// Names are stored as "Last, First". The helpers find a student by the end of the name, so
		/// "Sam" matches "Able, Sam".
		/// </summary>
		string[] names;

		/// <summary>
		/// Events given with only a heading and a weight are put in category 8.
		/// </summary>
		public static async Task<Class> Create(SerfSite site, string tag, params (string heading, int weight)[] events) =>
			await Create(site, tag, events.Select(e => (e.heading, e.weight, 8)).ToArray());

		public static async Task<Class> Create(SerfSite site, string tag, params (string heading, int weight, int category)[] events)
		{
			var k = new Class { Admin = site.NewBrowser(), Instructor = site.NewBrowser(), Students = [site.NewBrowser(), site.NewBrowser()] };
			k.names = ["Able, Sam", "Baker, Tess"];
			await SerfSite.LogOn(k.Admin, "SerfAdmin", "Serf");
			// The instructor's last name is the tag and the user name is the tag plus i, for
			// example rtgbi. The students are the tag plus 1 and plus 2, and all passwords are pw.
			await Submit(k.Admin, await k.Get(k.Admin, "CreateInstructor"), "createInstructor",
				("FirstName", "Ina"), ("LastName", tag), ("SerfName", tag + "i"), ("Password", "pw"));
			for (int i = 0; i < 2; i++)
			{
				// Splitting "Able, Sam" on ", " gives Able as the last name and Sam as the first.
				string[] name = k.names[i].Split(", ");
				await Submit(k.Admin, await k.Get(k.Admin, "CreateStudent"), "createStudent",
					("FirstName", name[1]), ("LastName", name[0]), ("SerfName", tag + (i + 1)), ("Password", "pw"));
			}
			// The roster and syllabus are owned by the entry starting "<tag>, Ina--" and titled
			// "<tag> createRoster" and "<tag> createSyllabus", so the course form can pick them
			// next.
			foreach (var (form, action) in new[] { ("CreateRoster", "createRoster"), ("CreateSyllabus", "createSyllabus") })
			{
				string page = await k.Get(k.Admin, form);
				await Submit(k.Admin, page, action, ("OwnerID", Option(page, "OwnerID", tag + ", Ina--")), ("Title", tag + " " + action));
			}
			string course = await k.Get(k.Admin, "CreateCourse");
			// The prefix is the tag in capitals, giving codes such as RTGB-101-1-F26; the
			// assertion stops the test if the course is not created.
			Assert.Contains("New Course Created", await Submit(k.Admin, course, "createCourse", ("Prefix", tag.ToUpper()), ("Suffix", "101"),
				("Section", "1"), ("Term", "F26"), ("Title", tag + " class"), ("Instructor", Option(course, "Instructor", tag + ", Ina --")),
				("Roster", Option(course, "Roster", tag + " createRoster")), ("Syllabus", Option(course, "Syllabus", tag + " createSyllabus"))));
			string add = await k.Get(k.Admin, "AddStudentToRoster");
			for (int i = 0; i < 2; i++)
			{
				// Roster entries read as the full name, a semicolon and the quoted user name, for
				// example Able, Sam; "rtgb1".
				await Submit(k.Admin, add, "addStudentToRoster", ("UserID", Option(add, "UserID", k.names[i] + "; \"" + tag + (i + 1) + "\"")));
			}
			// The instructor logs on only after the course exists, then inserts the events through
			// the instructor's own InsertEvent-1 page.
			await SerfSite.LogOn(k.Instructor, tag + "i", "pw");
			foreach (var (heading, weight, category) in events)
			{
				// The createEvent post with the category answers with that kind's form, which
				// insertEventAssignment fills with heading, text and weight.
				string kind = await Submit(k.Instructor, await k.Get(k.Instructor, "InsertEvent-1"), "createEvent", ("Category", category.ToString()));
				await Submit(k.Instructor, kind, "insertEventAssignment", ("Heading", heading), ("Text", heading + " to do."), ("Weight", weight.ToString()));
			}
			for (int i = 0; i < 2; i++)
			{
				// Students log on last, so each class starts with both of them logged on, and
				// their logons count as requests.
				await SerfSite.LogOn(k.Students[i], tag + (i + 1), "pw");
			}
			return k;
		}

		/// <summary>
		/// Each page is requested as Default.aspx with the command as the query string.
		/// </summary>
		public Task<string> Get(HttpClient browser, string command) => browser.GetStringAsync("Default.aspx?" + command);

		public Task<string> Gradebook() => Get(Instructor, "ClassGrades");

		// picks the assignment on the gradebook's QuickGrade menu, then sets each named student's letter (or "ptN"
		// points, or "U") or percent menu on the quick grade form, and submits it
		public async Task<string> QuickGrade(string assignment, params (string first, string letter, string percent)[] grades)
		{
			string book = await Gradebook();
			// Choosing the assignment in the gradebook's menu leads to the quick grade form for
			// that assignment.
			string form = await Submit(Instructor, book, "GradeAssignmentForAll", ("Assignment", Option(book, "Assignment", assignment)));
			// The code relies on each student's fields coming together in this list as letter,
			// percent and points, each named beginning with the user ID and a dot.
			var fields = Fields(form, "SubmitQuickGrades");
			foreach (var (first, letter, percent) in grades)
			{
				// row is the index of the student's first field, the letter menu.
				int row = fields.FindIndex(f => f.Item1.StartsWith(UserID(form, first) + "."));
				// A "ptN" value is posted as it stands into the points field at row + 2; any other
				// letter, including U and I, goes to the letter menu.
				if (letter != null && letter.StartsWith("pt")) fields[row + 2] = (fields[row + 2].Item1, letter);
				else if (letter != null) fields[row] = (fields[row].Item1, letter);
				// The percent fills row + 1, and a student given only a letter keeps the percent
				// the form offered.
				if (percent != null) fields[row + 1] = (fields[row + 1].Item1, percent);
			}
			// Fields of students not named in grades are posted with the values the form gave
			// them.
			return await SerfSite.Post(Instructor, "SubmitQuickGrades", [.. fields]);
		}

		// the user ID of a student, from the link of the student's name
		string UserID(string page, string first) =>
			Regex.Match(page, @"ListGradesFor(\d+)\.[^>]*>" + Regex.Escape(names.First(n => n.EndsWith(first)))).Groups[1].Value;

		// a student's Graded, Average, Percent and Final cells in the gradebook
		public string[] Row(string book, string first)
		{
			// The slice starts at the cell holding the full name, for example ">Able, Sam<".
			string row = book[book.IndexOf(">" + names.First(n => n.EndsWith(first)) + "<")..];
			// The slice ends at the next <tr>. For the last student, such as Tess, IndexOf gives
			// -1 because no row follows, so the slice ends at </table>.
			row = row[..(row.IndexOf("<tr>") is int end and > 0 ? end : row.IndexOf("</table>"))];
			// Each cell's text runs up to the next "<", so an empty cell gives "" and an &nbsp
			// entity comes back as written.
			return new[] { "GradedSoFar", "Average", "Percent", "Final" }.Select(c => Regex.Match(row, "class=\"" + c + "\"[^>]*>([^<]*)<").Groups[1].Value).ToArray();
		}
	}
}

// Posts Serf's file forms as a browser does.
static class Pages
{
	// posts a multipart form with a file in its file field
	public static async Task<string> Upload(HttpClient browser, string page, string action, string fileField, string fileName, string content,
		params (string, string)[] values)
	{
		var form = new MultipartFormDataContent();
		// The form's other fields go in first, taken from Fields over the page, the action and the
		// values given.
		foreach (var (name, value) in Fields(page, action, values)) form.Add(new StringContent(value), name);
		// The file's text is added as UTF-8 bytes under fileField, with fileName as its file name.
		form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(content)), fileField, fileName);
		// Posts to Default.aspx with the action as the query string and returns the response body.
		return await (await browser.PostAsync("Default.aspx?" + action, form)).Content.ReadAsStringAsync();
	}
}
