/*
 * Registers command-bound toolbar and menu items and keeps their enabled state current. The static
 * methods forward to the instance held by Cistalk.CistalkSystem.CommandUis. Registration scans a
 * control's instance fields by reflection and wraps each supported item that is visible at that
 * moment. Every focus change, or a call to Update, recomputes each wrapper's enable state from the
 * commands found under its name and the currently visible controls. The new states are committed
 * only in a second pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;

namespace Peltaro.Cmd
{
	public class CommandUis
	{
		public static void RegisterControls(params Control[] declarers)
		{
			// Registering the same control twice adds its items again, because Add does not check
			// for duplicates.
			foreach (Control declarer in declarers)
				Cistalk.CistalkSystem.CommandUis.RegisterSandBarAndDotnetBarItems(declarer);
		}

		public static void Update()
		{
			Cistalk.CistalkSystem.CommandUis.UpdateCmdUis();
		}



		#region really private members and methods

		/// <summary>
		/// Wrappers in registration order; only items that were visible when registered.
		/// </summary>
		private List<CmdUiInfo> _cmduis = new List<CmdUiInfo>();

		/// <summary>
		/// Distinct command names across all wrappers, sorted again after each registration.
		/// </summary>
		public List<string> CmdUiNames = new List<string>();

		public CommandUis()
		{
			// Every instance subscribes to the static FocusedChanged event, so any focus change
			// refreshes its wrappers.
			Cistalk.CistalkSystem.FocusedChanged += new Cistalk.FocusedChangedEventhandler(CistalkSystem_FocusedChanged);
		}

		private void RegisterSandBarAndDotnetBarItems(Control declarer)
		{
			Type type = declarer.GetType();
			BindingFlags bindingFlags 
				= BindingFlags.Instance
				| BindingFlags.Public
				| BindingFlags.NonPublic;
			// Private fields declared on the control's own type are included; private fields of
			// its base classes are not.
			FieldInfo[] fieldInfos = type.GetFields(bindingFlags);

			foreach (FieldInfo fieldInfo in fieldInfos)
			{
				// The chain stops at the first matching test, so a field whose type passes several
				// tests is handled only by the earliest branch.
				if (typeof(TD.SandBar.ComboBoxItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					TD.SandBar.ComboBoxItem cbi = (TD.SandBar.ComboBoxItem)fieldInfo.GetValue(declarer);
					Add(new SbComboBoxCmdUiInfo(fieldInfo.Name, cbi));
				}
				else if (typeof(TD.SandBar.DropDownMenuItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					// handled by its containing MenuItemBase
				}
				else if (typeof(TD.SandBar.LabelItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					// this is not an IToolbarItem [but inherits base.Activated if we care]
				}
				else if (typeof(TD.SandBar.ContainerBarTitleBarMenuItem).IsAssignableFrom(fieldInfo.FieldType))
				{
				}
				else if (typeof(TD.SandBar.StatusBarItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					Log.Todo(fieldInfo);
				}
				else if (typeof(TD.SandBar.ProgressBarItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					// nothing there: says msdn
				}
				else if (typeof(TD.SandBar.MenuItemBase).IsAssignableFrom(fieldInfo.FieldType))
				{
					TD.SandBar.MenuItemBase mib = (TD.SandBar.MenuItemBase)fieldInfo.GetValue(declarer);
					// A null Items list counts as empty; a menu item with, for example, three
					// sub-items is not wrapped, and only leaf items are.
					int count = null == mib.Items ? 0 : mib.Items.Count;
					if (0 == count)
						Add(new SbItemCmdUiInfo(fieldInfo.Name, mib));
				}
				else if (typeof(TD.SandBar.ToolbarItemBase).IsAssignableFrom(fieldInfo.FieldType))
				{
					TD.SandBar.ToolbarItemBase tib = (TD.SandBar.ToolbarItemBase)fieldInfo.GetValue(declarer);
					Add(new SbItemCmdUiInfo(fieldInfo.Name, tib));
				}
				else if (typeof(DevComponents.DotNetBar.ButtonItem).IsAssignableFrom(fieldInfo.FieldType))
				{
					DevComponents.DotNetBar.ButtonItem bi = (DevComponents.DotNetBar.ButtonItem)fieldInfo.GetValue(declarer);
					Add(new DnbItemCmdUiInfo(fieldInfo.Name, bi));
				}
			}
			// cache the set, so that would-be case-insensive-doppelgaengers can be eliminated
			foreach (CmdUiInfo cmdui in _cmduis)
			{
				// Walks every wrapper, not just the new ones; Contains keeps names unique, so
				// registered names "b", "a", "b" yield ["a", "b"].
				string name = cmdui.Name;
				if (!CmdUiNames.Contains(name))
					CmdUiNames.Add(name);
			}
			CmdUiNames.Sort();
		}

		private void Add(CmdUiInfo cmdui)
		{
			// Items hidden at registration are dropped for good and never updated, even if they
			// are shown later.
			if (cmdui.Visible)
				_cmduis.Add(cmdui);
		}

		[DebuggerStepThrough]
		void CistalkSystem_FocusedChanged(object sender, Cistalk.FocusedChangedEventArgs e)
		{
			UpdateCmdUis();
		}

		[DebuggerStepThrough]
		private void UpdateCmdUis()
		{
			// Collected once per pass and shared by every command's GetProperties check.
			List<Control> visibleControls = Windows.Forms.GuiHelper.GetVisibleControls();
			foreach (CmdUiInfo cmdui in _cmduis)
			{
				List<Command> commands = Commands.FindCommands(cmdui.Name);
				// Starts at false, so a wrapper with no matching command, or none that applies,
				// ends up disabled.
				cmdui.ToEnable = false;
				foreach (Command command in commands)
				{
					// Every applicable command gets UpdateUi, in the order FindCommands returned
					// them.
					if (command.GetProperties(visibleControls))
					{
						cmdui.ToEnable = true;
						command.UpdateUi(cmdui);
					}
				}
			}
			// Applied only after every wrapper's ToEnable is computed; unchanged items are left
			// untouched.
			foreach (CmdUiInfo cmdui in _cmduis)
				cmdui.CommitToEnable();
		}

        public bool ContextMenuHandled(System.Windows.Forms.Message m)
        {
            // Only traces NotImplemented and returns false.
            Log.Trace(Because.NotImplemented);
            return false;
        }
		#endregion

	}
}
