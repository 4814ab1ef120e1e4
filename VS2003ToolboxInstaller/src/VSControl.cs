/*
 * Describes one toolbox entry: a tab to create (IsToolBoxTab true), or an assembly to add under a
 * named tab.
 */
using System;
using System.Windows.Forms;

namespace VS2003ToolboxInstaller
{
	public struct VSControl
	{
		public string TabName;
		public string AssemblyPath;
		public Type Control;
		public bool IsToolBoxTab;

		public VSControl(Type control, string tabName)
		{
			this.Control = control;
			// The path is taken from the assembly that defines the given type.
			this.AssemblyPath = control.Assembly.Location;
			this.TabName = tabName;
			this.IsToolBoxTab = false;
		}

		public VSControl(string assemblyPath, string tabName)
		{
			Control = null;
			this.AssemblyPath = assemblyPath;
			this.TabName = tabName;
			this.IsToolBoxTab = false;
		}

		/// <summary>
		/// Tab-only entry; it is added only when no tab with this name exists, compared ignoring
		/// case.
		/// </summary>
		public VSControl(string tabGroupName)
		{
			Control = null;
			this.AssemblyPath = "";
			this.TabName = tabGroupName;
			this.IsToolBoxTab = true;
		}
	}
}
