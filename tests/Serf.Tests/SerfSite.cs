global using static Serf.Tests.SerfSite;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace Serf.Tests;

// Starts Serf as a person does (./start.sh), on free ports and a fresh run folder, for every test of the
// collection; stops it all at the end by ending start.sh's process group.
public sealed class SerfSite : IDisposable
{
	public readonly string Url;
	public readonly string RunFolder = Path.Combine(Directory.CreateTempSubdirectory("serf-").FullName, "run"); // in a folder only its owner enters
	public readonly HttpClient Client;
	readonly Process start;
	readonly StringBuilder errors = new();

	public SerfSite()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
		int[] ports = FreePorts(4);
		var info = new ProcessStartInfo("setsid", Path.Combine(root, "start.sh"))
		{
			RedirectStandardOutput = true, RedirectStandardError = true,
		};
		info.Environment.Remove("PYTHONUNBUFFERED"); // how the mail log is written is start.sh's to say, not this machine's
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

	// the page's text as a reader sees it: no tags, one space for each run of white space
	public static string Text(string page) =>
		Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(page, "<(script|style).*?</\\1>", "", RegexOptions.Singleline), "<[^>]*>", " ")), "\\s+", " ");

	// the page's form posting to Default.aspx?action, else the first posting to a command beginning with action (the first
	// form if null): its command and its body, which ends at </form> or the page's end
	static Match Form(string page, string action)
	{
		var forms = Regex.Matches(page, "<form[^>]*action=\"[^\"]*\\?([^\"#]*)[^\"]*\"[^>]*>(.*?)(</form>|$)", RegexOptions.Singleline);
		var form = forms.FirstOrDefault(f => f.Groups[1].Value == action) ?? forms.FirstOrDefault(f => f.Groups[1].Value.StartsWith(action ?? ""));
		Assert.True(form != null, "no form " + action + " in\n" + Text(page));
		return form;
	}

	// the fields that a browser sends from that form, in page order: inputs (checked boxes and radios only, the first
	// submit button), each select's selected (or first) option (an unclosed select ends at its cell) and text areas;
	// each of `values` takes the place of the first field of its name or is added
	public static List<(string, string)> Fields(string page, string action, params (string, string)[] values)
	{
		var sent = new List<(string, string)>();
		bool submitted = false;
		foreach (Match m in Regex.Matches(Form(page, action).Groups[2].Value, "<input([^>]*)>|<select([^>]*)>(.*?)(?=</select>|</td>|<select|<input|<textarea|$)|<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
		{
			string attributes = m.Groups[1].Value + m.Groups[2].Value + m.Groups[4].Value;
			string Attribute(string name) => Regex.Match(attributes, "\\b" + name + "=\"([^\"]*)\"").Groups[1].Value;
			string name = Attribute("name"), type = Attribute("type").ToLower();
			if (name == "" || type is "file" or "button" or "reset" || type is "checkbox" or "radio" && !attributes.Contains(" checked") || type == "submit" && submitted)
				continue;
			submitted |= type == "submit";
			string value = m.Groups[1].Success ? Attribute("value")
				: m.Groups[2].Success ? Regex.Matches(m.Groups[3].Value, "<option value=\"([^\"]*)\"( selected)?").OrderByDescending(o => o.Groups[2].Success).Select(o => o.Groups[1].Value).FirstOrDefault() ?? ""
				: m.Groups[5].Value;
			sent.Add((name, WebUtility.HtmlDecode(value)));
		}
		foreach (var (name, value) in values)
		{
			int i = sent.FindIndex(f => f.Item1 == name);
			if (i >= 0) sent[i] = (name, value); else sent.Add((name, value));
		}
		return sent;
	}

	// posts the page's form (as Fields finds it) to its own command as a browser does
	public static Task<string> Submit(HttpClient browser, string page, string action, params (string, string)[] values) =>
		Post(browser, Form(page, action).Groups[1].Value, [.. Fields(page, action, values)]);

	// the value of the first option of select `name` whose text holds `label` (one that begins with it first); the last if no label
	public static string Option(string page, string name, string label = null)
	{
		var options = Regex.Matches(Regex.Match(page, "<select[^>]*name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value, "<option value=\"([^\"]*)\"[^>]*>([^<]*)")
			.Select(o => (value: o.Groups[1].Value, text: WebUtility.HtmlDecode(o.Groups[2].Value).TrimStart()))
			.Where(o => o.text.Contains(label ?? "")).OrderBy(o => !o.text.StartsWith(label ?? "")).ToList();
		Assert.True(options.Count > 0, "no option " + label + " in " + name + "\n" + Text(page));
		return label == null ? options.Last().value : options.First().value;
	}

	// the command (the text after Default.aspx?) of the first (or last) link to a command starting with `command`,
	// whose anchor or the text just before it (a row's heading) holds `text` if given
	public static string Link(string page, string command, string text = null, bool last = false)
	{
		string target = "Default\\.aspx\\?(" + Regex.Escape(command) + "[^\"#]*)";
		var links = Regex.Matches(page, text == null ? target : "href=\"[^\"]*" + target + "[^\"]*\"[^>]*>(.*?)</a>", RegexOptions.Singleline)
			.Where(m => text == null || m.Groups[2].Value.Contains(text) || page[Math.Max(0, m.Index - 120)..m.Index].Contains(text)).ToList();
		Assert.True(links.Count > 0, "no link " + command + " " + text + " in\n" + Text(page));
		return WebUtility.HtmlDecode((last ? links.Last() : links.First()).Groups[1].Value);
	}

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
		Directory.Delete(Path.GetDirectoryName(RunFolder), true);
	}
}

[CollectionDefinition("Serf")]
public class SerfCollection : ICollectionFixture<SerfSite> { }
