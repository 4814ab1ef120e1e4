using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The example does the install tool's part: VS2003ToolboxInstaller's Install, then Commit. Its
// message boxes need an X display (xvfb-run) and are answered with xdotool.
public class InstallerTests
{
	const string AboutToInstall = "Visual Studio .NET Toolbox Installation";
	const string PleaseClose = "Please close Microsoft Visual Studio";

	static Process Run(string file, string arguments)
	{
		return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
	}

	static int Exit(string file, string arguments)
	{
		Process process = Run(file, arguments);
		process.WaitForExit();
		return process.ExitCode;
	}

	// A key pressed before the box has the focus is lost, so it is pressed until the box is gone.
	static void Answer(string title, string key)
	{
		string name = "--name \"" + title + "\"";
		Assert.True(Exit("timeout", "60 xdotool search --sync " + name) == 0, "no window titled " + title);
		for (int i = 0; i < 60 && Exit("xdotool", "search " + name) == 0; i++)
		{
			Exit("xdotool", "key " + key);
			Thread.Sleep(1000);
		}
	}

	// Answers each window in turn; the install must then end, and is stopped if it doesn't.
	static void Install(params string[] titlesAndKeys)
	{
		Process install = Run("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallExample.exe") + " /opt/app/");
		try
		{
			for (int i = 0; i < titlesAndKeys.Length; i += 2) Answer(titlesAndKeys[i], titlesAndKeys[i + 1]);
			Assert.True(install.WaitForExit(60000));
			Assert.Equal(0, install.ExitCode);
		}
		finally
		{
			if (!install.HasExited) install.Kill();
		}
	}

	[Fact]
	public void CommitAsksThenEnds()
	{
		Install(AboutToInstall, "Return");
	}

	[Fact]
	public void CommitEndsOnCancelWhileDevenvRuns()
	{
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.Copy("/bin/sleep", Path.Combine(dir, "devenv"));
		Run("chmod", "+x " + Path.Combine(dir, "devenv")).WaitForExit();
		Process devenv = Run(Path.Combine(dir, "devenv"), "120");
		try
		{
			Install(AboutToInstall, "Return", PleaseClose, "Escape");
		}
		finally
		{
			devenv.Kill();
			Directory.Delete(dir, true);
		}
	}
}
