/*
 * Adds and removes a named tab of .NET component items in the Visual Studio 2005 toolbox by
 * driving a newly started automation instance over COM. Installation opens a throwaway project in
 * a temporary folder, deletes any existing tab with the same name, creates the tab and adds each
 * given assembly location to it. Uninstallation only deletes the tab. The class also acts as a COM
 * message filter, registered with Initialize and removed with Uninitialize, so calls the busy
 * server turns away are retried.
 */
using System;
using System.Configuration.Install;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace VS2005ToolboxInstaller
{
    public class VS2005ToolboxConfigure : IOleMessageFilter
    {
        public bool ShowWindow;

        /// <summary>
        /// Adds a container to the toolbox and a set of items to the container.
        /// </summary>
        public void InstallComponents(string tabName, string[] locations)
        {
            // Each method starts its own automation instance and releases it before returning, so
            // no state carries over between calls.
            Type t = Type.GetTypeFromProgID("VisualStudio.DTE.8.0");
            DTE vsDTEObject = (DTE)Activator.CreateInstance(t, true);
            // A random name, which creates no file, is used as the folder name for the throwaway
            // solution.
            string tempProject = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            // Path.GetTempPath ends with a directory separator, so joining the two strings gives a
            // subfolder of the temp folder, for example the temp path plus "abc12def" when the
            // random name is "abc12def.xyz".
            string solutionLocation = string.Format(@"{0}{1}",
                Path.GetTempPath(), tempProject);

            try
            {
                Solution2 soln = vsDTEObject.Solution as Solution2;
                string projTemplate = soln.GetProjectTemplate("Windows Application", "CSharp");
                // The project is created in the temporary folder before the toolbox is touched;
                // the finally block closes it without saving.
                soln.AddFromTemplate(projTemplate, solutionLocation, "dummyproj", false);

                // Show the Properties window.
                vsDTEObject.ExecuteCommand("View.PropertiesWindow", string.Empty);
                Window toolboxWindow = vsDTEObject.Windows.Item(Constants.vsWindowKindToolbox);
                ToolBox toolbox = ((ToolBox)toolboxWindow.Object);

                // Clean up previous installs.
                RemoveTab(toolbox, tabName);

                // Start installation.
                ToolBoxTab tab = toolbox.ToolBoxTabs.Add(tabName);
                tab.Activate();
                // Every location gets the same display name and the .NET component format; the
                // locations are added in array order.
                foreach (string location in locations)
                {
                    tab.ToolBoxItems.Add("MyUserControl", location, vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
                }
            }
            finally
            {
                // Clean up, also when the project could not be created; errors still reach the
                // caller.
                vsDTEObject.Solution.Close(false);
                // The delete is recursive, and the existence check avoids an error when project
                // creation failed before the folder was made.
                if (Directory.Exists(solutionLocation))
                    Directory.Delete(solutionLocation, true);
                Marshal.ReleaseComObject(vsDTEObject);
            }
        }

        /// <summary>
        /// Removes the container added during installation.
        /// </summary>
        public void UninstallComponents(string tabName)
        {
            Type t = Type.GetTypeFromProgID("VisualStudio.DTE.8.0");
            DTE vsDTEObject = (DTE)Activator.CreateInstance(t, true);

            // Unlike installation, no project is opened here; the tab is removed and the object
            // released.
            Window toolboxWindow = vsDTEObject.Windows.Item(Constants.vsWindowKindToolbox);
            ToolBox toolbox = ((ToolBox)toolboxWindow.Object);

            RemoveTab(toolbox, tabName);

            Marshal.ReleaseComObject(vsDTEObject);
        }

        #region IOleMessageFilter

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter,
            out IOleMessageFilter oldFilter);

        public void Initialize()
        {
            IOleMessageFilter messageFilter;
            // The previous filter returned in oldFilter is discarded, and the HRESULT is ignored.
            CoRegisterMessageFilter(this, out messageFilter);
        }

        public void Uninitialize()
        {
            IOleMessageFilter messageFilter;
            // Registering null clears the filter for the thread rather than restoring the one that
            // was there before.
            CoRegisterMessageFilter(null, out messageFilter);
        }

        #endregion

        private void RemoveTab(ToolBox toolbox, string tabName)
        {
            try
            {
                // Any ArgumentException raised while finding, activating or deleting the tab is
                // swallowed, so removal is best effort; other exceptions propagate.
                ToolBoxTab tab = toolbox.ToolBoxTabs.Item(tabName);
                tab.Activate();
                tab.Delete();
            }
            catch (ArgumentException)
            {
            }
        }

        #region IOleMessageFilter Members

        public int HandleInComingCall(
            int dwCallType, IntPtr hTaskCaller, int dwTickCount,
            IntPtr lpInterfaceInfo)
        {
            // Returning 0 accepts every incoming call.
            return 0;
        }

        public int RetryRejectedCall(
            IntPtr hTaskCallee, int dwTickCount,
            int dwRejectType)
        {
            // SERVERCALL_RETRYLATER
            if (dwRejectType == 2)
            {
                // Tells COM to retry the rejected call after 1000 milliseconds.
                return 1000;
            }
            // Returning -1 cancels the call, so other rejection types reach the caller as errors.
            return -1;
        }

        public int MessagePending(IntPtr hTaskCallee, int dwTickCount,
            int dwPendingType)
        {
            // PENDINGMSG_WAITNOPROCESS
            return 2;
        }

        #endregion
    }

    /// <summary>
    /// PreserveSig makes each method return its raw int result instead of having it turned into
    /// exceptions.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000016-0000-0000-C000-000000000046")]
    internal interface IOleMessageFilter
    {
        [PreserveSig]
        int HandleInComingCall(
            int dwCallType,
            IntPtr hTaskCaller,
            int dwTickCount,
            IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(
            IntPtr hTaskCallee,
            int dwTickCount,
            int dwRejectType);

        [PreserveSig]
        int MessagePending(
            IntPtr hTaskCallee,
            int dwTickCount,
            int dwPendingType);
    }
}
