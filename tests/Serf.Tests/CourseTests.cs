namespace Serf.Tests;

[Collection("Serf")]
public class CourseTests(SerfSite site)
{
	[Fact]
	public async Task CourseIsCreatedForItsInstructorAndABlankFieldIsRefused()
	{
		var admin = site.NewBrowser();
		await SerfSite.LogOn(admin, "SerfAdmin", "Serf");
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Ian"), ("LastName", "Structor"), ("SerfName", "ian"), ("Password", "pw2"), ("Token", ""));
		string form = await admin.GetStringAsync("Default.aspx?CreateCourse");
		string ian = System.Text.RegularExpressions.Regex.Match(form, "<option value=\"(\\d+)\">Structor, Ian").Groups[1].Value;
		(string, string)[] course = [("Prefix", "BIO"), ("Suffix", "101"), ("Section", "1"), ("Term", "F26"), ("Title", "Cells"),
			("Instructor", ian), ("Roster", "0"), ("Syllabus", "0"), ("Room", "0"), ("Calendar", "0"), ("TimeZone", "0"), ("Style", "0")];
		Assert.Contains("New Course Created", await SerfSite.Post(admin, "createCourse", course));
		Assert.Contains("was not created because of a blank", await SerfSite.Post(admin, "createCourse", ("Prefix", "BIO")));
		Assert.Contains("already exists", await SerfSite.Post(admin, "createCourse", course));
		Assert.Contains("BIO-101-1-F26: Cells", await admin.GetStringAsync("Default.aspx?ListCourses"));

		var instructor = site.NewBrowser();
		Assert.Contains("BIO-101-1-F26: Cells", await SerfSite.LogOn(instructor, "ian", "pw2"));
	}
}
