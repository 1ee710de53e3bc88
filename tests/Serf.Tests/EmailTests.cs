/*
 * Checks the course e-mail pages by reading the messages the site writes to its SMTP log. Each
 * test builds its own course through Course, which enrols the students, registers an address for
 * each of them and for the instructor, and returns the instructor's browser. The tests then send
 * from that browser and look up the messages with Mail. Subjects and bodies carry the test's tag
 * because every test writes to the same log.
 */
using static Serf.Tests.CourseSteps;

namespace Serf.Tests;

[Collection("Serf")]
public class EmailTests(SerfSite site)
{
	// a course of the instructor "tag"+"ins" with the students "tag"+name, each with the address name@example.org registered
	async Task<HttpClient> Course(string tag, params string[] students)
	{
		var admin = await Admin(site);
		await NewCourse(admin, tag.ToUpper(), await NewUser(admin, "Instructor", tag + "ins"));
		foreach (string name in students)
		{
			await Enrol(admin, await NewUser(admin, "Student", tag + name));
			// Each student registers its own address from its own logon.
			await SerfSite.Post(await LogOn(site, tag + name), "registerEmail", ("Email", tag + name + "@example.org"));
		}
		var teacher = await LogOn(site, tag + "ins");
		await SerfSite.Post(teacher, "registerEmail", ("Email", tag + "ins@example.org"));
		return teacher;
	}

	[Fact]
	public async Task EmailToEveryoneReachesEachAddressOfTheCourse()
	{
		var teacher = await Course("ctev", "stu");
		Assert.Contains("ctevins@example.org", await teacher.GetStringAsync("Default.aspx?MyEmail"));
		// Fields reads the Email Everyone form's emailGroup fields with Subject and Body set, and
		// the student's address appears among them with the value 1.
		var mail = Fields(await teacher.GetStringAsync("Default.aspx?EmailEveryone"), "emailGroup", ("Subject", "Field trip (ctev)"), ("Body", "<p>Bring boots.</p>"));
		Assert.Contains(("ctevstu@example.org", "1"), mail);
		// The two users are the one student and the instructor, whose addresses are both in the
		// form.
		Assert.Contains("the message was e-mailed to 2 users", await SerfSite.Post(teacher, "emailGroup", [.. mail]));
		var messages = await Mail(site, "Bring boots.");
		Assert.Contains(messages, m => m.Contains("To: ctevstu@example.org") && m.Contains("Subject: Field trip (ctev)") && m.Contains("<p>Bring boots.</p>"));
		Assert.Contains(messages, m => m.Contains("To: ctevins@example.org") && m.Contains("Subject: Field trip (ctev)"));
	}

	[Fact]
	public async Task EmailToSeveralReachesOnlyThoseChosen()
	{
		var teacher = await Course("ctse", "ann", "bob", "cat");
		string form = await teacher.GetStringAsync("Default.aspx?EmailMoreThanOne");
		Assert.Contains("name=\"ctsecat@example.org\"", form);
		// Only ann and bob are sent with 1; cat's address is a field of the form but is left out,
		// so the count is 2 and no message goes to cat.
		Assert.Contains("the message was e-mailed to 2 users", await Submit(teacher, form, "emailGroup", ("Subject", "Lab partners (ctse)"), ("Body", "You two pair up."),
			("ctseann@example.org", "1"), ("ctsebob@example.org", "1")));
		// The log holds other tests' mail, so the messages are first narrowed to this test's
		// subject.
		var sent = (await Mail(site, "You two pair up.")).Where(m => m.Contains("Subject: Lab partners (ctse)")).ToList();
		Assert.Equal(2, sent.Count);
		Assert.DoesNotContain(sent, m => m.Contains("To: ctsecat@example.org"));
	}

	[Fact]
	public async Task StudentWhoAsksIsNotifiedOfAnAnnouncement()
	{
		var teacher = await Course("ctno", "stu");
		var student = await LogOn(site, "ctnostu");
		// Notification needs both sides: the student opts in to receive, then the instructor opts
		// in to send, before the announcement is posted.
		Assert.Contains("have been saved", await SerfSite.Post(student, "automaticNotifications", ("ReceiveAnnouncements", "1")));
		Assert.Contains(("ReceiveAnnouncements", "1"), Fields(await student.GetStringAsync("Default.aspx?AutomaticNotifications"), "automaticNotifications"));
		await SerfSite.Post(teacher, "automaticNotifications", ("SendAnnouncements", "1"));
		await Announce(teacher, "Quiz on Friday (ctno).");
		// The subject names the course in its code form, CTNO-1-1-F26: CTNO Course.
		Assert.Contains(await Mail(site, "Quiz on Friday (ctno)."), m => m.Contains("To: ctnostu@example.org") && m.Contains("Subject: Automatic Notification from CTNO-1-1-F26: CTNO Course"));
	}

	// the Assign E-mail form shows the students only: the assistant's own address stays
	[Fact]
	public async Task AssigningStudentsAddressesLeavesTheAssistantsAddress()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTAE", await NewUser(admin, "Instructor", "ctaeins"));
		string sam = await NewUser(admin, "Student", "ctaesam"), dan = await NewUser(admin, "Student", "ctaedan");
		await Enrol(admin, sam);
		await Enrol(admin, dan);
		await SerfSite.Post(admin, "assignAssistantToRoster", ("AssistantID", await NewUser(admin, "Assistant", "ctaetom")));
		var tom = await LogOn(site, "ctaetom");
		await SerfSite.Post(tom, "registerEmail", ("Email", "tom.helper@example.org"));
		Assert.Contains("were assigned as you requested", await Submit(admin, await admin.GetStringAsync("Default.aspx?AssignEmail"), "assignEmail",
			("Email" + sam, "ctaesam@example.org"), ("Email" + dan, "ctaedan@example.org")));
		Assert.Contains("value=\"ctaesam@example.org\"", await (await LogOn(site, "ctaesam")).GetStringAsync("Default.aspx?RegisterEmail"));
		Assert.Contains("value=\"tom.helper@example.org\"", await tom.GetStringAsync("Default.aspx?RegisterEmail"));
	}

	[Fact]
	public async Task EmailWithoutSubjectIsRefused()
	{
		var teacher = await Course("ctns", "stu");
		// A blank Subject is enough to refuse the message even with a Body and a recipient.
		Assert.Contains("you must supply both a subject and a message", await SerfSite.Post(teacher, "emailGroup", ("Subject", ""), ("Body", "hi"), ("ctnsstu@example.org", "1")));
	}
}
