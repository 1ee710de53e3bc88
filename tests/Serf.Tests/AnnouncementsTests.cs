/*
 * Three facts drive a running Serf site over HTTP through the shared "Serf" collection, using the
 * CourseSteps helpers. In each, SerfAdmin's browser makes the users and courses, and an
 * instructor's own browser then posts announcements. The first fact edits an announcement and
 * checks that a non-teaching instructor can't change or delete it, then that the student sees only
 * the edited text. The second copies an announcement between courses with the wizard. The third
 * posts a dateless announcement that the site must refuse.
 */
using static Serf.Tests.CourseSteps;

namespace Serf.Tests;

[Collection("Serf")]
public class AnnouncementsTests(SerfSite site)
{
	[Fact]
	public async Task AnnouncementIsPostedEditedAndSeenByTheStudent()
	{
		var admin = await Admin(site);
		string ins = await NewUser(admin, "Instructor", "ctains"), stu = await NewUser(admin, "Student", "ctastu");
		await NewCourse(admin, "CTANN", ins);
		await Enrol(admin, stu);
		var teacher = await LogOn(site, "ctains");
		await EditStyle(site, teacher, ("HomePageLayout", "1"));
		// The page that Announce returns is searched by the message's inner HTML to get the
		// announcement's ID, which the edit and delete commands below carry.
		string id = AnnouncementID(await Announce(teacher, "<p>Lab 1 is <b>Monday</b> (ctann).</p>"), "Lab 1 is <b>Monday</b> (ctann).");
		// The edit form is fetched first so that Submit posts that form with the new Message; the
		// page that comes back must show the edited text.
		Assert.Contains("Lab 1 moved to <b>Tuesday</b> (ctann).", await Submit(teacher, await teacher.GetStringAsync("Default.aspx?EditAnnouncement.496." + id), "editAnnouncement",
			("Message", "<p>Lab 1 moved to <b>Tuesday</b> (ctann).</p>")));

		// an instructor who doesn't teach the course may neither change nor delete its announcement
		await NewUser(admin, "Instructor", "ctaother");
		var other = await LogOn(site, "ctaother");
		// The same edit form, fetched and submitted by an instructor who holds no role in CTANN,
		// must be refused.
		Assert.Contains("Announcement Not Updated", await Submit(other, await other.GetStringAsync("Default.aspx?EditAnnouncement.496." + id), "editAnnouncement",
			("Message", "<p>Lab 1 is cancelled (ctann).</p>")));
		Assert.Contains("Announcement Not Deleted", await other.GetStringAsync("Default.aspx?DeleteAnnouncement" + id));

		// A fresh browser logs on as the student, and the page after logon must show the edited
		// announcement and not the original.
		string course = await SerfSite.LogOn(site.NewBrowser(), "ctastu", "ctastu");
		Assert.Contains("Lab 1 moved to <b>Tuesday</b> (ctann).", course);
		Assert.DoesNotContain("Monday</b> (ctann)", course);
	}

	[Fact]
	public async Task WizardCopiesAnAnnouncementIntoAnotherCourse()
	{
		var admin = await Admin(site);
		string ins = await NewUser(admin, "Instructor", "ctwins");
		string from = await NewCourse(admin, "CTWZA", ins), to = await NewCourse(admin, "CTWZB", ins);
		var teacher = await LogOn(site, "ctwins");
		await teacher.GetStringAsync("Default.aspx?switchCourse." + from);
		await Announce(teacher, "Bring goggles (ctwz).");
		string wizard = await teacher.GetStringAsync("Default.aspx?AnnouncementsWizard");
		Assert.Contains("Bring goggles (ctwz).", wizard);
		// The wizard page fetched in course "from" is submitted with the target course, and its
		// reply counts the copies.
		Assert.Contains("copied 1 announcement", await Submit(teacher, wizard, "announcementsWizard", ("CourseID", to)));
		string other = await NewCourse(admin, "CTWZC", await NewUser(admin, "Instructor", "ctwother"));
		// Posting the same wizard page again, now naming a course taught by a different
		// instructor, must be refused.
		Assert.Contains("you do not teach the course you designated", await Submit(teacher, wizard, "announcementsWizard", ("CourseID", other)));
		// After switching to "to", the wizard lists that course's announcements, which must now
		// include the copy.
		await teacher.GetStringAsync("Default.aspx?switchCourse." + to);
		Assert.Contains("Bring goggles (ctwz).", await teacher.GetStringAsync("Default.aspx?AnnouncementsWizard"));
	}

	[Fact]
	public async Task AnnouncementWithoutDateIsRefused()
	{
		var admin = await Admin(site);
		await NewCourse(admin, "CTAND", await NewUser(admin, "Instructor", "ctdains"));
		var teacher = await LogOn(site, "ctdains");
		// The form is posted directly with an empty StartYear rather than fetched first.
		Assert.Contains("no date was entered", await SerfSite.Post(teacher, "insertAnnouncement", ("Category", "1"), ("StartYear", ""), ("Message", "x")));
	}
}
