/*
 * Starts the example site and checks the HTML it serves for different user agents, host names and
 * forwarded addresses. ExampleSite copies the site into a temporary folder, starts serve.sh and
 * polls until the root page answers. The test classes share it as an xUnit class fixture, and
 * Dispose stops the server and deletes the folder. BlockedScriptSite runs a second copy in which
 * the client script can't be unpacked, so the page must carry that script inline.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Serves a copy of the example site with serve.sh, as the README starts it, plus a page of the
// tests' own with a disabled control, and stops it after.
public class ExampleSite : IDisposable
{
	public readonly int Port;
	public readonly string Example;
	readonly string dir;
	readonly Process server;

	public ExampleSite() : this(8180, false)
	{
	}

	// With scriptBlocked, a folder stands where the client script would be unpacked.
	protected ExampleSite(int port, bool scriptBlocked)
	{
		Port = port;
		// Walks up from the test binaries until a folder holds All.slnx. Example is then that
		// folder's SybeLia/example, which the tests also read the expected script from.
		string root = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "All.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
		Example = Path.Combine(root, "SybeLia", "example");
		dir = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "bin"));
		foreach (string name in new[] { "Default.aspx", "web.config", "nginx.conf", "serve.sh" })
			File.Copy(Path.Combine(Example, name), Path.Combine(dir, name));
		foreach (string file in Directory.GetFiles(Path.Combine(Example, "bin")))
			File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
		// Disabled.aspx holds only a disabled control whose alternative template reads
		// Alternative. DisabledControlKeepsOnlyTheHTMLAlternative checks that nothing else of the
		// control is written.
		File.WriteAllText(Path.Combine(dir, "Disabled.aspx"), "<%@ Page Language=\"C#\" %><html><body><form runat=\"server\">"
			+ "<example:ExampleMedia id=\"Off\" runat=\"server\" Url=\"clip.wmv\" Enabled=\"false\">"
			+ "<HTMLAlternativeTemplate>Alternative</HTMLAlternativeTemplate></example:ExampleMedia></form></body></html>");
		// File.Exists is false for a directory, so EmbeddedResourceManager tries File.Create on
		// this path and fails. For a text resource it then returns the script inside a script
		// element.
		if (scriptBlocked) Directory.CreateDirectory(Path.Combine(dir, "Resources.Scripts.ExampleMedia.js"));

		// setsid makes the server's processes a group of their own, so that Dispose stops them all.
		server = Process.Start(new ProcessStartInfo("setsid", "bash serve.sh " + Port) { WorkingDirectory = dir, UseShellExecute = false });
		// Polls the root page every half second and rethrows the WebException on the 121st
		// failure, about a minute after start.
		for (int i = 0; ; i++)
		{
			try { Get("localhost", "/", null); return; }
			catch (WebException) { if (i == 120) throw; Thread.Sleep(500); }
		}
	}

	public string Get(string host, string path, string agent, string forwardedFor = null)
	{
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + host + ":" + Port + path);
		request.Proxy = null;
		request.Timeout = 60000;
		request.UserAgent = agent;
		// Lets a test make the client look remote while still connecting to localhost, as the
		// watermark test does.
		if (forwardedFor != null) request.Headers["X-Forwarded-For"] = forwardedFor;
		using (WebResponse response = request.GetResponse())
			return new StreamReader(response.GetResponseStream()).ReadToEnd();
	}

	public void Dispose()
	{
		// The negative id names the process group that setsid set up, so bash and everything
		// serve.sh started get TERM, not just the first process.
		Process.Start("kill", "-TERM -- -" + server.Id).WaitForExit();
		server.WaitForExit(10000);
		Directory.Delete(dir, true);
	}
}

public class MediaManagerTests : IClassFixture<ExampleSite>
{
	const string IE = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
	const string Firefox = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US; rv:1.8.1) Gecko/20061010 Firefox/2.0";
	/// <summary>
	/// An agent that gets the plain markup rather than the activex_direct_inject call.
	/// </summary>
	const string NoScript = "Mozilla/4.8 [en] (Windows NT 5.0; U)";
	const string Watermark = "www.mediavendor.example Trial";
	readonly ExampleSite site;

	public MediaManagerTests(ExampleSite site)
	{
		this.site = site;
	}

	// The inside of the control's div.
	static string Control(string page, string id)
	{
		// Group 1 is the rest of the div's attributes and group 2 its content up to the first
		// </div>. For <div id="Raw" align="center">X</div> the result is ' align="center">X'.
		Match m = Regex.Match(page, "<div id=\"" + id + "\"([^>]*)>(.*?)</div>", RegexOptions.Singleline);
		Assert.True(m.Success, "no div " + id);
		return m.Groups[1].Value + ">" + m.Groups[2].Value;
	}

	[Fact]
	public void PageWritesEachControlForTheBrowser()
	{
		string page = site.Get("localhost", "/", IE);

		string wrapped = Control(page, "Wrapped");
		Assert.Matches("^>\\s*<p>This page plays clip.wmv.</p><script type=\"text/javascript\">\\s*/\\* <!\\[CDATA\\[ \\*/ activex_direct_inject\\('", wrapped);
		// Carriage returns are removed so the tab-indented expectation matches whatever line
		// endings the page uses.
		Assert.Contains(" align=\"center\">\n\t<object id='Raw_object' classid='clsid:6BF52A52-394A-11d3-B153-00C04F79FAA6'><param name='url' value='clip.wmv' /></object><script type=\"text/javascript\">", Control(page, "Raw").Replace("\r", ""));
		Assert.DoesNotContain(Watermark, page);
	}

	[Fact]
	public void IEGetsTheObjectAndFirefoxTheEmbed()
	{
		Assert.Contains("<object id='Raw_object'", Control(site.Get("localhost", "/", IE), "Raw"));
		string firefox = Control(site.Get("localhost", "/", Firefox), "Raw");
		Assert.Contains("<embed id='Raw_object' src='clip.wmv' />", firefox);
		Assert.DoesNotContain("<object", firefox);
	}

	[Fact]
	public void MarkupIsRawWithoutScriptOrEolasFix()
	{
		string wrapped = Control(site.Get("localhost", "/", Firefox), "Wrapped");
		Assert.Contains("activex_direct_inject(", wrapped);
		Assert.DoesNotContain("Wrapped_object", wrapped);

		string noScript = Control(site.Get("localhost", "/", NoScript), "Wrapped");
		Assert.Contains("<embed id='Wrapped_object' src='clip.wmv' /><script type=\"text/javascript\">", noScript);
		Assert.DoesNotContain("activex_direct_inject", noScript);
	}

	[Fact]
	public void WatermarkShowsUnlessServerAndClientAreLocal()
	{
		Assert.DoesNotContain(Watermark, site.Get("localhost", "/", NoScript));
		Assert.Contains("<embed id='Raw_object' src='clip.wmv' /><a align='center'  href='http://www.mediavendor.example' title='RensaRex Trial'",
			Control(site.Get("127.0.0.1", "/", NoScript), "Raw"));
		Assert.Contains(Watermark, Control(site.Get("localhost", "/", NoScript, "192.0.2.7"), "Raw"));
	}

	[Fact]
	public void ScriptTagLoadsTheUnpackedScript()
	{
		Assert.Contains("<script type=\"text/javascript\" src=\"/Resources.Scripts.ExampleMedia.js\"></script><div id=\"Wrapped\"", site.Get("localhost", "/", IE));
		// The served file has the same text as the source script, so the unpacked copy matches the
		// embedded resource.
		Assert.Equal(File.ReadAllText(Path.Combine(site.Example, "Resources", "Scripts", "ExampleMedia.js")),
			site.Get("localhost", "/Resources.Scripts.ExampleMedia.js", IE));
	}

	[Fact]
	public void DisabledControlKeepsOnlyTheHTMLAlternative()
	{
		string off = Control(site.Get("localhost", "/Disabled.aspx", IE), "Off");
		Assert.Equal(">\n\tAlternative\n", off.Replace("\r", ""));
	}
}

public class BlockedScriptSite : ExampleSite
{
	/// <summary>
	/// A port of its own, so this fixture's server and ExampleSite's can run at the same time.
	/// </summary>
	public BlockedScriptSite() : base(8190, true)
	{
	}
}

public class UnwritableScriptTests : IClassFixture<BlockedScriptSite>
{
	readonly BlockedScriptSite site;

	public UnwritableScriptTests(BlockedScriptSite site)
	{
		this.site = site;
	}

	[Fact]
	public void ScriptThatCantBeUnpackedIsWrittenIntoThePageOnce()
	{
		string script = File.ReadAllText(Path.Combine(site.Example, "Resources", "Scripts", "ExampleMedia.js"));
		string page = site.Get("localhost", "/", null);
		Assert.Contains("<script type=\"text/javascript\">" + script + "</script><div id=\"Wrapped\"", page);
		// The page holds two controls, Wrapped and Raw, yet this name from the script occurs once,
		// so the inline script is not repeated for each control.
		Assert.Single(Regex.Matches(page, "ExampleMedia_Object"));
	}
}
