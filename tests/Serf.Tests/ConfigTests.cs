/*
 * Checks that a request for the site's Serf.config file gets an Access Denied page that shows no
 * connection-string setting.
 */
namespace Serf.Tests;

[Collection("Serf")]
public class ConfigTests(SerfSite site)
{
	[Fact]
	public async Task SerfConfigIsAnsweredWithAccessDenied()
	{
		string html = await site.Client.GetStringAsync("Serf.config");
		Assert.Contains("<h1>Access Denied</h1>", html);
		Assert.DoesNotContain("sSqlConnectionString", html);
	}
}
