/*
 * Runs both web applications as one child process through run.sh, on a port found free and a
 * temporary SQLite file. The fixture is shared by every test class in the sites collection, so all
 * of them meet the same database. Its helpers write rows straight into that file through the
 * sqlite3 tool and open a Browser with a map already chosen. Browser rebuilds each post from the
 * fields of the last page it received.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// Starts both sites with the README's start command, on a free port and a fresh database.
public class Sites : IDisposable
{
	/// <summary>
	/// Four levels up from the test output folder is taken as the root that holds run.sh and
	/// TourGuide/src.
	/// </summary>
	public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
	/// <summary>
	/// The Guid makes the file name unique for each fixture; the log and any files SQLite adds
	/// beside it share this prefix, which Dispose deletes by.
	/// </summary>
	public readonly string Db = Path.Combine(Path.GetTempPath(), "tg-test-" + Guid.NewGuid() + ".db");
	public readonly string Url;
	readonly Process run;

	public Sites()
	{
		// Binding port 0 lets the system pick a free port; the listener is stopped at once so that
		// the sites can bind it.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Url = $"http://127.0.0.1:{port}/";
		// $0 is the root passed as the next argument. exec replaces bash with run.sh, so run.Id is
		// the process Dispose kills, and all output goes to the database name plus .log.
		var start = new ProcessStartInfo("bash", new[] { "-c", "exec \"$0\"/run.sh > \"$TG_DB.log\" 2>&1", Root });
		start.Environment["PORT"] = port.ToString();
		start.Environment["TG_DB"] = Db;
		run = Process.Start(start);
		var until = DateTime.Now.AddMinutes(5);
		// Each application is polled once a second until its page carries __VIEWSTATE, that is, a
		// rendered form. Failed requests are ignored, but an exited process or five minutes of
		// waiting throws with the log.
		foreach (var page in new[] { "TourGuide/selectorpage.aspx", "MobileWebApplication1/MobileWebForm1.aspx" })
			while (true)
			{
				try { if (new Browser(Url).Get(page).Html.Contains("__VIEWSTATE")) break; } catch (Exception) { }
				if (run.HasExited || DateTime.Now > until) throw new Exception("the sites did not start: " + File.ReadAllText(Db + ".log"));
				Thread.Sleep(1000);
			}
	}

	public void Dispose()
	{
		// kill sends SIGTERM, and the wait of up to 30 seconds lets the sites close before the
		// database files are deleted.
		Process.Start("kill", run.Id.ToString()).WaitForExit();
		run.WaitForExit(30000);
		foreach (var file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(Db) + "*"))
			File.Delete(file);
	}

	public string Sql(string sql)
	{
		// The 10 second busy timeout makes sqlite3 wait for a lock the sites hold instead of
		// failing. Output columns come back joined by |, the form the tests compare against.
		var p = Process.Start(new ProcessStartInfo("sqlite3", new[] { "-cmd", ".timeout 10000", Db, sql }) { RedirectStandardOutput = true });
		string output = p.StandardOutput.ReadToEnd().Trim();
		p.WaitForExit();
		return output;
	}

	// Handles that any process holds open on the database: none once a page has been served.
	public int Handles() => Directory.GetDirectories("/proc").Sum(p =>
	{
		// Each fd entry is a link to an open file. A process whose fd folder cannot be read counts
		// zero.
		try { return Directory.GetFiles(p + "/fd").Count(fd => new FileInfo(fd).LinkTarget == Db); }
		catch (Exception) { return 0; }
	});

	/// <summary>
	/// last_insert_rowid runs in the same sqlite3 session as the insert, so it returns the new
	/// row's id.
	/// </summary>
	public int Id(string insert) => int.Parse(Sql(insert + "; select last_insert_rowid();"));

	/// <summary>
	/// Names are pasted into the SQL as they are, so callers pass names without quotes. Every place
	/// gets position (10,20) and the description name plus " desc".
	/// </summary>
	public int AddNode(int map, string name, int type = 1) =>
		Id($"insert into szNodes (NodeName, NodeDescription, nodex, nodey, nodetype, mapid) values ('{name}', '{name} desc', 10, 20, {type}, {map})");

	/// <summary>
	/// Each path gets description d, weight 1 and the points (1,3) and (2,4), which PathTests reads
	/// back from lstConnectorCood.
	/// </summary>
	public int AddPath(int map, string name, int from, int to, int accessible = 0, int bothways = 0) =>
		Id("insert into szPaths (pathname, pathdesc, nodefrom, nodeto, pathtype, pathweight, isaccessible, isbothways, xcoods, ycoods, mapid)" +
			$" values ('{name}', 'd', {from}, {to}, 3, 1, {accessible}, {bothways}, '1 ,2 ', ' 3, 4', {map})");

	/// <summary>
	/// New maps reuse Campusmap.gif and userid admin, so they appear in the session user's list on
	/// selectorpage.
	/// </summary>
	public int AddMap(string name) => Id($"insert into szmapdata (mapname, mapfile, userid) values ('{name}', 'Campusmap.gif', 'admin')");

	// A browser on TourGuide with the map chosen on selectorpage, opened on page.
	public Browser OnMap(int map, string page)
	{
		var b = new Browser(Url + "TourGuide/");
		// The choice must lead to options.aspx; pages opened afterwards in the same session work
		// on that map.
		b.Get("selectorpage.aspx").Post(("ddmapnames", map.ToString()), ("cmdGo", "Go"));
		Assert.EndsWith("options.aspx", b.Address);
		return b.Get(page);
	}
}

[CollectionDefinition("sites")]
public class SitesCollection : ICollectionFixture<Sites> { }

// Gets pages and posts their forms back as a browser does, keeping the session cookie.
public class Browser
{
	readonly HttpClient http;
	public string Html = "", Address;

	public Browser(string url) => http = new HttpClient { BaseAddress = new Uri(url) };

	public Browser Get(string page) => Send(new HttpRequestMessage(HttpMethod.Get, page));

	// The form's fields as the page shows them, then the given values; a null value is not sent.
	public Browser Post(params (string name, string value)[] values)
	{
		var fields = new Dictionary<string, string>();
		foreach (Match m in Regex.Matches(Html, "<input([^>]*)>"))
		{
			string type = Attr(m.Value, "type") ?? "text";
			// Only fields a browser would send are kept: hidden and text inputs, and checkboxes or
			// radios marked checked, which send on when they have no value.
			if (type == "hidden" || type == "text" || m.Value.Contains("checked"))
				fields[Attr(m.Value, "name")] = Attr(m.Value, "value") ?? "on";
		}
		foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
		{
			var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>");
			// An unselected drop-down sends its first option, while a list box, recognised by
			// size=, sends nothing.
			var chosen = options.FirstOrDefault(o => o.Value.Contains("selected")) ?? (m.Value.Contains("size=") ? null : options.FirstOrDefault());
			if (chosen != null)
				fields[Attr(m.Value, "name")] = Attr(chosen.Value, "value");
		}
		foreach (var (name, value) in values)
			fields[name] = value;
		var form = new MultipartFormDataContent();
		// Null values are left out. filaddmap always uploads Campusmap.gif's bytes, only under the
		// given file name.
		foreach (var f in fields.Where(f => f.Value != null))
			if (f.Key == "filaddmap")
				form.Add(new ByteArrayContent(File.ReadAllBytes(Root("TourGuide/src/admin/Campusmap.gif"))), f.Key, f.Value);
			else
				form.Add(new StringContent(f.Value), f.Key);
		// The form goes back to Address, the URL last reached after any redirect, just as a page
		// posts to itself.
		return Send(new HttpRequestMessage(HttpMethod.Post, Address) { Content = form });
	}

	Browser Send(HttpRequestMessage request)
	{
		var response = http.Send(request);
		Html = response.Content.ReadAsStringAsync().Result;
		Address = response.RequestMessage.RequestUri.ToString();
		// A failed status fails the test with the page's HTML as the message.
		Assert.True(response.IsSuccessStatusCode, Html);
		return this;
	}

	public static string Root(string path) => System.IO.Path.Combine(Sites.Root, path);

	static string Attr(string tag, string name)
	{
		var m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
		return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
	}

	/// <summary>
	/// Reads an input's value attribute, HTML-decoded, giving an empty string where the input or
	/// its value is absent.
	/// </summary>
	public string Value(string name) => Attr(Regex.Match(Html, "<input[^>]* name=\"" + name + "\"[^>]*>").Value, "value") ?? "";

	/// <summary>
	/// Reads the inner text of the span with that id, such as a label, HTML-decoded.
	/// </summary>
	public string Text(string id) => WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline).Groups[1].Value);

	public string[] Options(string name) =>
		Regex.Matches(Regex.Match(Html, "name=\"" + name + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Value, "<option[^>]*>([^<]*)<")
			.Select(m => m.Groups[1].Value).ToArray();

	/// <summary>
	/// url is resolved against the current page's address, as the browser resolves an img src.
	/// </summary>
	public byte[] Bytes(string url) => http.GetByteArrayAsync(new Uri(new Uri(Address), url)).Result;
}
