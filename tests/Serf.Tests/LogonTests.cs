/*
 * Checks logging on, refusals and logging off against the one Serf that the Serf collection starts
 * for all its tests. Each test takes a browser of its own, so no session cookie carries over
 * between tests, and each outcome is judged by the links and messages in the returned HTML.
 */
namespace Serf.Tests;

[Collection("Serf")]
public class LogonTests(SerfSite site)
{
	[Fact]
	public async Task DefaultPageShowsTheLogonForm()
	{
		string html = await site.NewBrowser().GetStringAsync("Default.aspx");
		// The expected text ends with a quote, so the form's action must end exactly at HomePage,
		// the command that LogOn posts to.
		Assert.Contains("Default.aspx?HomePage\"", html);
		Assert.Contains("name=\"Password\"", html);
	}

	[Fact]
	public async Task SerfAdminLogsOnToTheSystemControlPanel()
	{
		string html = await SerfSite.LogOn(site.NewBrowser(), "SerfAdmin", "Serf");
		Assert.Contains("Default.aspx?ListSystemStaff", html);
		Assert.Contains("your current level, which is the system level", html);
	}

	[Fact]
	public async Task NameIsMatchedWithoutRegardToCase()
	{
		string html = await SerfSite.LogOn(site.NewBrowser(), "serfadmin", "Serf");
		Assert.Contains("Default.aspx?ListSystemStaff", html);
	}

	[Fact]
	public async Task WrongPasswordIsRefused()
	{
		// This password differs from the right one only in the case of its first letter, so
		// passwords are compared with case.
		string html = await SerfSite.LogOn(site.NewBrowser(), "SerfAdmin", "serf");
		Assert.Contains("Logon Not Recognized", html);
		Assert.DoesNotContain("ListSystemStaff", html);
	}

	[Fact]
	public async Task EmptyFieldIsRefused()
	{
		string html = await SerfSite.LogOn(site.NewBrowser(), "SerfAdmin", "");
		Assert.Contains("Logon Left Field Blank", html);
		Assert.DoesNotContain("ListSystemStaff", html);
	}

	[Fact]
	public async Task LogoutEndsTheSession()
	{
		var browser = site.NewBrowser();
		await SerfSite.LogOn(browser, "SerfAdmin", "Serf");
		// The session lives in this browser's cookies, so the same request gives the system panel
		// before logout and the logon form after it.
		Assert.Contains("ListSystemStaff", await browser.GetStringAsync("Default.aspx?ListAllUsers"));
		await browser.GetStringAsync("Default.aspx?Logout");
		string html = await browser.GetStringAsync("Default.aspx?ListAllUsers");
		Assert.Contains("name=\"Password\"", html);
		Assert.DoesNotContain("ListSystemStaff", html);
	}

	[Fact]
	public async Task SerfRequestHandlerServesTheSamePages()
	{
		var browser = site.NewBrowser();
		// Serf.axd also answers with the logon form, and the page it returns after logon still
		// links through Default.aspx.
		Assert.Contains("name=\"Password\"", await browser.GetStringAsync("Serf.axd"));
		var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["Name"] = "SerfAdmin", ["Password"] = "Serf" });
		string html = await (await browser.PostAsync("Serf.axd?HomePage", form)).Content.ReadAsStringAsync();
		Assert.Contains("Default.aspx?ListSystemStaff", html);
	}

	[Fact]
	public async Task ChangeLevelShowsThatLevelsPanelWithinWhatTheLogonPermits()
	{
		var browser = site.NewBrowser();
		await SerfSite.LogOn(browser, "SerfAdmin", "Serf");
		// Switching SerfAdmin to the student level drops the system panel but keeps a link back to
		// the system level.
		string student = await browser.GetStringAsync("Default.aspx?ChangeLevelStudent");
		Assert.DoesNotContain("ListSystemStaff", student);
		Assert.Contains("Default.aspx?ChangeLevelSystem", student);
		Assert.Contains("ListSystemStaff", await browser.GetStringAsync("Default.aspx?ChangeLevelSystem"));

		// The instructor is created by posting createInstructor directly, and lev stays in the
		// shared site after this test ends.
		await SerfSite.Post(browser, "createInstructor", ("FirstName", "Lev"), ("LastName", "El"), ("SerfName", "lev"), ("Password", "pw"), ("Token", ""));
		var instructor = site.NewBrowser();
		await SerfSite.LogOn(instructor, "lev", "pw");
		Assert.DoesNotContain("ListSystemStaff", await instructor.GetStringAsync("Default.aspx?ChangeLevelSystem"));
	}
}
