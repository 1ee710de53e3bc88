namespace Serf.Tests;

[Collection("Serf")]
public class SystemTests(SerfSite site)
{
	async Task<HttpClient> Admin()
	{
		var browser = site.NewBrowser();
		await SerfSite.LogOn(browser, "SerfAdmin", "Serf");
		return browser;
	}

	[Fact]
	public async Task SystemStaffIsCreatedAndListedAndATakenNameIsRefused()
	{
		var admin = await Admin();
		(string, string)[] ada = [("FirstName", "Ada"), ("LastName", "Lovelace"), ("SerfName", "ada"), ("Password", "pw1"), ("Token", "")];
		Assert.Contains("New User Created", await SerfSite.Post(admin, "createSystemStaff", ada));
		Assert.Contains("has already been taken", await SerfSite.Post(admin, "createSystemStaff", ada));
		string list = await admin.GetStringAsync("Default.aspx?ListSystemStaff");
		Assert.Contains("Lovelace", list);
		Assert.Contains("Default.aspx?ListSystemStaff", await SerfSite.LogOn(site.NewBrowser(), "ada", "pw1"));
	}

	[Fact]
	public async Task ChangeYourPasswordNeedsTwoMatchingWords()
	{
		var admin = await Admin();
		await SerfSite.Post(admin, "createInstructor", ("FirstName", "Pat"), ("LastName", "Word"), ("SerfName", "pat"), ("Password", "old"), ("Token", ""));
		var pat = site.NewBrowser();
		await SerfSite.LogOn(pat, "pat", "old");
		Assert.Contains("didn't match", await SerfSite.Post(pat, "changePassword", ("Password1", "new1"), ("Password2", "new2")));
		Assert.Contains("Password Changed", await SerfSite.Post(pat, "changePassword", ("Password1", "new1"), ("Password2", "new1")));
		Assert.Contains("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "pat", "old"));
		Assert.DoesNotContain("Logon Not Recognized", await SerfSite.LogOn(site.NewBrowser(), "pat", "new1"));
	}
}
