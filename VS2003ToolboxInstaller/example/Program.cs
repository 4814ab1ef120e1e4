using System;
using System.Collections;
using System.Configuration.Install;

namespace InstallExample
{
	/// <summary>
	/// Does the install tool's part: creates the installer, gives it a Context whose INSTALL_PATH
	/// is the first argument, and calls Install, then Commit with the same state.
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			VS2003ToolboxInstaller.VS2003ToolboxInstaller installer = new VS2003ToolboxInstaller.VS2003ToolboxInstaller();
			installer.Context = new InstallContext();
			installer.Context.Parameters["INSTALL_PATH"] = args[0];
			IDictionary state = new Hashtable();
			installer.Install(state);
			installer.Commit(state);
		}
	}
}
