using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Serf.Tests;

// Starts Serf as a person does (./start.sh), on free ports and a fresh run folder, for every test of the
// collection; stops it all at the end by ending start.sh's process group.
public sealed class SerfSite : IDisposable
{
	public readonly string Url;
	public readonly string RunFolder = Directory.CreateTempSubdirectory("serf-run-").FullName;
	public readonly HttpClient Client;
	readonly Process start;
	readonly StringBuilder errors = new();

	public SerfSite()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
		int[] ports = FreePorts(4);
		// open to nginx's workers (user nobody), which keep large posts in RUN/nginx/temp
		File.SetUnixFileMode(RunFolder, (UnixFileMode)0b111_101_101);
		var info = new ProcessStartInfo("setsid", Path.Combine(root, "start.sh"))
		{
			RedirectStandardOutput = true, RedirectStandardError = true,
		};
		info.Environment["SERF_RUN"] = RunFolder;
		info.Environment["SERF_WEB_PORT"] = ports[0].ToString();
		info.Environment["SERF_FASTCGI_PORT"] = ports[1].ToString();
		info.Environment["SERF_SQL_PORT"] = ports[2].ToString();
		info.Environment["SERF_SMTP_PORT"] = ports[3].ToString();
		start = Process.Start(info);
		start.ErrorDataReceived += (_, e) => { lock (errors) errors.AppendLine(e.Data); };
		start.BeginErrorReadLine();
		string line;
		while ((line = start.StandardOutput.ReadLine()) != null && !line.StartsWith("Serf is running at")) { }
		if (line == null)
		{
			start.WaitForExit();
			throw new Exception("start.sh did not start Serf:\n" + errors);
		}
		Url = "http://127.0.0.1:" + ports[0] + "/";
		Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
		{
			BaseAddress = new Uri(Url),
		};
	}

	// a browser of its own: a client with its own cookies
	public HttpClient NewBrowser() =>
		new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };

	// posts a form to Default.aspx?command and returns the page
	public static async Task<string> Post(HttpClient browser, string command, params (string, string)[] fields)
	{
		var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
		var answer = await browser.PostAsync("Default.aspx?" + command, form);
		return await answer.Content.ReadAsStringAsync();
	}

	public static Task<string> LogOn(HttpClient browser, string name, string password) =>
		Post(browser, "HomePage", ("Name", name), ("Password", password));

	static int[] FreePorts(int count)
	{
		var listeners = Enumerable.Range(0, count).Select(_ => new TcpListener(IPAddress.Loopback, 0)).ToList();
		listeners.ForEach(l => l.Start());
		int[] ports = listeners.Select(l => ((IPEndPoint)l.LocalEndpoint).Port).ToArray();
		listeners.ForEach(l => l.Stop());
		return ports;
	}

	public void Dispose()
	{
		Client?.Dispose();
		Process.Start("kill", "-TERM -- -" + start.Id).WaitForExit();
		start.WaitForExit(30000);
		Directory.Delete(RunFolder, true);
	}
}

[CollectionDefinition("Serf")]
public class SerfCollection : ICollectionFixture<SerfSite> { }
