/*
 * Builds a toolbox entry list for one tab and registers it in both IDE versions.
 */
namespace VS2003ToolboxInstaller
{
	public class VS2003ToolboxConfigure
	{
		public string[] Locations = new string[] { };
		public string TabName = "general";

		public bool RegisterControls()
		{
			// Slot 0 is the tab entry, so the tab exists before the assembly entries, which need
			// it, are added.
			VSControl[] controls = new VSControl[Locations.Length + 1];
			
			controls[0] = new VSControl(TabName);
			int i = 1;
			foreach (string s in Locations)
			{
				controls[i] = new VSControl(s, TabName);
				i++;
			}
			
			return RegisterControls(controls);
		}

		public bool RegisterControls(VSControl[] _controls)
		{
			bool rtn = false;

			try
			{
				rtn = DevEnvironment.RegisterControls(DTEVersion.VS2002, _controls);
			}
			catch { }
			
			try
			{
				// True if either version succeeds; exceptions are swallowed so the second version
				// is still tried.
				rtn = DevEnvironment.RegisterControls(DTEVersion.VS2003, _controls) || rtn;
			}
			catch { }
			
			return rtn;
		}
	}
}
