using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

namespace VS2003ToolboxInstaller
{
	public class DevEnvironment
	{
		internal DevEnvironment()
		{
		}

		#region Static RegisterControls Methods

		/// <summary>
		/// Versions are handled in flag order. The method returns false at the first version whose
		/// environment cannot be obtained, and later versions are not tried.
		/// </summary>
		public static bool RegisterControls(DTEVersion dteVersion, params VSControl[] controls)
		{
			if(controls == null || controls.Length == 0)
				return true; // nothing to register, so the method succeeded

			EnvDTE.DTE dte = null;
			bool alreadyCreatedDTE = false;

			// turn on VS2002
			if (((dteVersion) & DTEVersion.VS2002) > 0)
			{
				if((dte = GetDesignTimeEnvironment(DTEVersion.VS2002, ref alreadyCreatedDTE)) != null)
				{
					RegisterControls(dte, alreadyCreatedDTE, controls);
				}
				else return false;
			}

			// turn on VS2003
			if (((dteVersion) & DTEVersion.VS2003) > 0)
			{
				if((dte = GetDesignTimeEnvironment(DTEVersion.VS2003, ref alreadyCreatedDTE)) != null)
				{
					RegisterControls(dte, alreadyCreatedDTE, controls);
				}
				else return false;
			}

			return true;
		}

		internal static bool RegisterControls(EnvDTE.DTE dte, bool alreadyCreatedDTE, VSControl[] controls)
		{
			EnvDTE.Window window;
			EnvDTE.ToolBox tb;
			EnvDTE.ToolBoxTabs tabs;
			EnvDTE.ToolBoxTab tab;

			try
			{
				window = dte.Windows.Item(EnvDTE.Constants.vsWindowKindToolbox);
				tb = (EnvDTE.ToolBox) window.Object;
				tabs = tb.ToolBoxTabs;

				dte.ExecuteCommand("View.PropertiesWindow", "");

				// for some reason we must call it once the application is initialized and
				// visible, otherwise an excpetion occurs. That's why do this before adding
				// any controls.
				foreach(VSControl c in controls)
				{
					if(c.IsToolBoxTab)
					{
						if(GetToolBoxTab(tabs, c.TabName) == null)
						{
							tab = tabs.Add(c.TabName);
						}
					}
					else
					{
						tab = GetToolBoxTab(tabs, c.TabName);
						// If the tab was not found, the assembly is skipped without notice.
						if(tab != null && !c.IsToolBoxTab)
						{
							tab.Activate();
							// Toolbox item collections are 1-based.
							tab.ToolBoxItems.Item(1).Select();
							tab.ToolBoxItems.Add("MyControls", c.AssemblyPath, EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
						}
					}
				}
			}
			finally
			{
				// Only instances started here are closed, even when a call above fails; an IDE the
				// user already had open stays open.
				if(!alreadyCreatedDTE)
					dte.Quit();
			}

			return true;
		}

		public static EnvDTE.DTE GetDesignTimeEnvironment(DTEVersion dteVersion, ref bool alreadyCreated)
		{
			alreadyCreated = false;
			Type type;
			EnvDTE.DTE dte;
			string dteVersionDescription;

			// get the description of the enum, this description contains
			// the IDE long name (dte full type name)
			dteVersionDescription = GetEnumDescription(dteVersion);

			// try to get the instance of DTE, if the Visual Studio .NET
			// already opened, then we can get her. Otherwise, we will open
			// a new instance.
			try
			{
				dte = (EnvDTE.DTE)System.Runtime.InteropServices.Marshal.GetActiveObject(dteVersionDescription);

				// try to see if the instance is hang or not
				try
				{
					// A running instance that rejects this command is treated as unusable, and a
					// fresh one is started.
					dte.ExecuteCommand("View.PropertiesWindow", "");
					alreadyCreated = true;
				}
				catch
				{
					dte = null;
				}
			}
			catch
			{
				dte = null;
			}

			// create dte instance
			if(dte == null)
			{
				// turn DTE full type name into a Type object.
				type = Type.GetTypeFromProgID(dteVersionDescription);

				// if the full type name of DTE is valid, then create
				// an instance of dte
				if(type != null)
				{
					// If the ProgID is not registered, the type is null and this returns null.
					dte = (EnvDTE.DTE) Activator.CreateInstance(type);
				}
			}

			return dte;
		}

		private static EnvDTE.ToolBoxTab GetToolBoxTab(EnvDTE.ToolBoxTabs tabs, string tabName)
		{
			// locate the target tab page.
			try
			{
				// Enumeration errors count as "not found", so the caller may add the tab again.
				foreach(EnvDTE.ToolBoxTab tab in tabs)
				{
					// Case-insensitive with a fixed culture, so "general" matches "General".
					if(smenglish.CompareInfo.Compare(tab.Name, tabName, CompareOptions.IgnoreCase) == 0) return tab;
				}
			}
			catch
			{
			}
			return null;
		}
		#endregion Static RegisterControls Methods

		#region Static Methods

		
		/// <summary>
		/// Returns the description attribute value of the give enum value.
		/// </summary>
		internal static string GetEnumDescription(Enum value)
		{
			// The value must be a single named member. A combined flag such as "VS2002, VS2003"
			// has no matching field.
			FieldInfo fi = value.GetType().GetField(value.ToString());

			DescriptionAttribute[] attributes = (DescriptionAttribute[])
				fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (attributes.Length > 0) 
				return attributes[0].Description;
			else 
				return value.ToString();
		}
		#endregion

		#region Static Fields

		internal static CultureInfo smenglish = CultureInfo.CreateSpecificCulture("en");

		#endregion
	}
}
