/*
 * Flags picking IDE versions; each Description is the ProgID DevEnvironment opens.
 */
using System;
using System.ComponentModel;

namespace VS2003ToolboxInstaller
{
   [Flags] public enum DTEVersion
	{
		None = 0,
		[Description("VisualStudio.DTE.7")]VS2002 = 1,
		[Description("VisualStudio.DTE.7.1")]VS2003 = 2,
	}
}
