/*
 * Runs when the install commits. It builds full paths for the configured assemblies and asks the
 * user to close any running devenv process. It then passes the paths and the tab name to
 * VS2003ToolboxConfigure for registration. Cancelling the retry prompt ends Commit without
 * registering. Registration errors are written to the console and not rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Windows.Forms;

namespace VS2003ToolboxInstaller
{
	[RunInstaller(true)]
	public class VS2003ToolboxInstaller : Installer
	{
		private System.ComponentModel.IContainer components;

		public VS2003ToolboxInstaller()
		{
			InitializeComponent();
		}

		public override void Commit(IDictionary savedState)
		{
			base.Commit(savedState);
			string installPath = Context.Parameters["INSTALL_PATH"];
			Properties.Settings s = Properties.Settings.Default;
			string TabName = s.TabName;
			string[] files = new string[s.RelativeAssemblyPath.Count];
			for (int i = 0; i < s.RelativeAssemblyPath.Count; i++)
			{
				// Plain concatenation, so the separator must come from INSTALL_PATH or from the
				// relative path itself.
				files[i] = installPath + s.RelativeAssemblyPath[i];
			}
			string fileString = "";
			foreach (string file in files)
			{
				fileString += file + ", ";
			}
			// Strips the last ", ", turning "a.dll, b.dll, " into "a.dll, b.dll"; this expects at
			// least one configured path.
			fileString = fileString.Remove(fileString.Length - 2, 2);
			
			//1. Show a MessageBox asking the user to close Visual Studio
			MessageBox.Show("About to install to the Visual Studio 7.x Toolbox.  " + Environment.NewLine
				+ "Please close any running Visual Studio .NET applications." + Environment.NewLine
				+ Environment.NewLine + "\"" + fileString + "\"",
				"Visual Studio .NET Toolbox Installation", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			
			//2. Detect if VS is still open and show a MessageBox asking to close VS
			while (ProcessRunning)
			{
				string message = "Please close all Visual Studio .NET applications so that " + TabName
					+ " controls can be added to the Visual Studio .NET Toolbox.";
				DialogResult res = MessageBox.Show(message, "Please close Microsoft Visual Studio", MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);
				// Cancel leaves Commit with the toolbox untouched; Retry loops and checks for
				// devenv again.
				if (res == DialogResult.Cancel)
				{
					return;
				}
			}
			
			try
			{
				VS2003ToolboxConfigure vs = new VS2003ToolboxConfigure();
				vs.Locations = files;
				vs.TabName = TabName;
				// The boolean result is ignored, so a failed registration still lets the install
				// complete.
				vs.RegisterControls();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			base.Uninstall(savedState);
		}

		#region Static

		public static bool ProcessRunning
		{
			get
			{
				// True while any process named devenv runs, whatever its version.
				return Process.GetProcessesByName("devenv").Length > 0;
			}
		}
		#endregion Static

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		}
		#endregion Component Designer generated code
	}
}
