/*
 * Drives DevEnvironment.RegisterControls against the VisualStudio object from the stubs and reads
 * back its tabs, items, commands and quit flag. It also checks the DTE ProgIDs, the case with no
 * controls and VS2005ToolboxConfigure's retry answer.
 */
using VisualStudioStandIn;
using VS2003ToolboxInstaller;
using VS2005ToolboxInstaller;
using Xunit;

public class ToolboxTests
{
	// As VS2003ToolboxConfigure.RegisterControls() builds them: the tab entry, then one per location.
	static VSControl[] Controls(string tabName, params string[] locations)
	{
		// For ("SybeLia", a, b) this gives three entries: the tab, then a and b in that tab.
		VSControl[] controls = new VSControl[locations.Length + 1];
		controls[0] = new VSControl(tabName);
		for (int i = 0; i < locations.Length; i++) controls[i + 1] = new VSControl(locations[i], tabName);
		return controls;
	}

	/// <summary>
	/// When the environment was not created beforehand (false), RegisterControls is expected to
	/// quit it afterwards; otherwise it is left running.
	/// </summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void RegisterControlsMakesTheTabOnceAndAddsEachAssembly(bool alreadyCreated, bool quit)
	{
		VisualStudio vs = new VisualStudio("General");

		Assert.True(DevEnvironment.RegisterControls(vs.DTE, alreadyCreated, Controls("SybeLia", "/opt/app/SybeLia.dll", "/opt/app/Other.dll")));

		Assert.Equal(new[] { "General", "SybeLia" }, vs.Tabs.ConvertAll(t => t.Name));
		ToolboxTab tab = vs.Tabs[1];
		Assert.Equal(new[] { "Pointer", "/opt/app/SybeLia.dll", "/opt/app/Other.dll" }, tab.Items);
		Assert.True(tab.Active);
		Assert.Equal("Pointer", tab.SelectedItem);
		Assert.Contains("View.PropertiesWindow", vs.Commands);
		Assert.Equal(quit, vs.Quit);
	}

	[Fact]
	public void TabNamesMatchWhateverTheirCaseAndMissingTabsAreSkipped()
	{
		VisualStudio vs = new VisualStudio("sybelia");
		VSControl[] controls = Controls("SybeLia", "/opt/app/SybeLia.dll");

		// The existing tab "sybelia" takes the SybeLia item, so no tab is added, and the item for
		// tab "Missing" is dropped without creating that tab.
		DevEnvironment.RegisterControls(vs.DTE, true, new[] { controls[0], controls[1], new VSControl("/opt/app/Lost.dll", "Missing") });

		Assert.Single(vs.Tabs);
		Assert.Equal(new[] { "Pointer", "/opt/app/SybeLia.dll" }, vs.Tabs[0].Items);
	}

	[Fact]
	public void EnumDescriptionsAreTheProgIDs()
	{
		Assert.Equal("VisualStudio.DTE.7", DevEnvironment.GetEnumDescription(DTEVersion.VS2002));
		Assert.Equal("VisualStudio.DTE.7.1", DevEnvironment.GetEnumDescription(DTEVersion.VS2003));
	}

	[Fact]
	public void NoControlsIsSuccess()
	{
		Assert.True(DevEnvironment.RegisterControls(DTEVersion.VS2002 | DTEVersion.VS2003));
		Assert.True(DevEnvironment.RegisterControls(DTEVersion.VS2003, null));
	}

	[Fact]
	public void MessageFilterRetriesOnlyRetryLater()
	{
		VS2005ToolboxConfigure configure = new VS2005ToolboxConfigure();
		// Under COM's message-filter rules, 1000 means retry after a second; this is given for
		// rejection type 2, retry later. The -1 given for type 1 cancels the call.
		Assert.Equal(1000, configure.RetryRejectedCall(System.IntPtr.Zero, 0, 2));
		Assert.Equal(-1, configure.RetryRejectedCall(System.IntPtr.Zero, 0, 1));
	}
}
