// Stand-in for Visual Studio .NET's automation object (EnvDTE), which can't be reached here: there
// is no COM under Mono. It is not Visual Studio. It answers only the members that
// DevEnvironment.RegisterControls calls: the toolbox window with its tabs and their items, and
// ExecuteCommand and Quit, which it records.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudioStandIn
{
	public class ToolboxTab
	{
		public string Name;
		public bool Active;
		// A new tab holds the Pointer item first, as in Visual Studio.
		public List<string> Items = new List<string> { "Pointer" };
		public string SelectedItem;
	}

	public class VisualStudio
	{
		public List<ToolboxTab> Tabs = new List<ToolboxTab>();
		public List<string> Commands = new List<string>();
		public bool Quit;
		public EnvDTE.DTE DTE;

		public VisualStudio(params string[] tabNames)
		{
			foreach (string name in tabNames) AddTab(name);

			EnvDTE.ToolBoxTabs tabs = Proxy<EnvDTE.ToolBoxTabs>((name, args) =>
			{
				if (name == "Add") return Tab(AddTab((string)args[0]));
				if (name == "GetEnumerator") return TabProxies().GetEnumerator();
				throw new NotSupportedException(name);
			});
			EnvDTE.ToolBox toolbox = Proxy<EnvDTE.ToolBox>((name, args) =>
			{
				if (name == "get_ToolBoxTabs") return tabs;
				throw new NotSupportedException(name);
			});
			EnvDTE.Window window = Proxy<EnvDTE.Window>((name, args) =>
			{
				if (name == "get_Object") return toolbox;
				throw new NotSupportedException(name);
			});
			EnvDTE.Windows windows = Proxy<EnvDTE.Windows>((name, args) =>
			{
				if (name == "Item" && (string)args[0] == EnvDTE.Constants.vsWindowKindToolbox) return window;
				throw new ArgumentException("no such window");
			});
			DTE = Proxy<EnvDTE.DTE>((name, args) =>
			{
				if (name == "get_Windows") return windows;
				// ExecuteCommand only records the command name here, unlike Visual Studio, which
				// runs it. Quit likewise only sets a flag and closes nothing.
				if (name == "ExecuteCommand") { Commands.Add((string)args[0]); return null; }
				if (name == "Quit") { Quit = true; return null; }
				throw new NotSupportedException(name);
			});
		}

		ToolboxTab AddTab(string name)
		{
			ToolboxTab tab = new ToolboxTab { Name = name };
			Tabs.Add(tab);
			return tab;
		}

		IEnumerable<EnvDTE.ToolBoxTab> TabProxies()
		{
			foreach (ToolboxTab tab in Tabs.ToArray()) yield return Tab(tab);
		}

		EnvDTE.ToolBoxTab Tab(ToolboxTab tab)
		{
			EnvDTE.ToolBoxItems items = Proxy<EnvDTE.ToolBoxItems>((name, args) =>
			{
				// Add keeps its second argument, the data, as the item and returns null, whereas
				// EnvDTE's ToolBoxItems.Add returns the new item.
				if (name == "Add") { tab.Items.Add((string)args[1]); return null; }
				if (name == "Item") return Item(tab, tab.Items[(int)args[0] - 1]);
				throw new NotSupportedException(name);
			});
			return Proxy<EnvDTE.ToolBoxTab>((name, args) =>
			{
				if (name == "get_Name") return tab.Name;
				if (name == "get_ToolBoxItems") return items;
				if (name == "Activate")
				{
					foreach (ToolboxTab other in Tabs) other.Active = other == tab;
					return null;
				}
				throw new NotSupportedException(name);
			});
		}

		static EnvDTE.ToolBoxItem Item(ToolboxTab tab, string item)
		{
			return Proxy<EnvDTE.ToolBoxItem>((name, args) =>
			{
				if (name == "Select") { tab.SelectedItem = item; return null; }
				throw new NotSupportedException(name);
			});
		}

		static T Proxy<T>(Func<string, object[], object> answer)
		{
			return (T)new Answering(typeof(T), answer).GetTransparentProxy();
		}

		class Answering : RealProxy
		{
			readonly Func<string, object[], object> answer;

			public Answering(Type type, Func<string, object[], object> answer) : base(type)
			{
				this.answer = answer;
			}

			public override IMessage Invoke(IMessage msg)
			{
				IMethodCallMessage call = (IMethodCallMessage)msg;
				try
				{
					return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
				}
				catch (Exception e)
				{
					return new ReturnMessage(e, call);
				}
			}
		}
	}
}
