/*
 * Wraps toolbar and menu items from two UI libraries behind one CmdUiInfo shape. Each wrapper
 * takes its command name from Command.BuildCommandName applied to a member name, and passes
 * Enabled, Visible and Text through to the wrapped item. When the user acts on the item,
 * Commands.TryExecute runs with that name and an item-specific argument: a SandBar button's
 * checked state, a combo box's text, or nothing for a DotNetBar button. Enabling has two steps:
 * set ToEnable, then CommitToEnable applies it.
 */
using System;
using System.Windows.Forms;

namespace Peltaro.Cmd
{
	public interface ICmdUiInfo
	{
		string Text { get; set; }
	}

	public abstract class CmdUiInfo : ICmdUiInfo
	{
		public string Name;
		/// <summary>
		/// Enable state staged by an update pass; nothing changes on screen until CommitToEnable
		/// runs.
		/// </summary>
		public bool ToEnable;

		public CmdUiInfo(string memberName)
		{
			Name = Command.BuildCommandName(memberName);
		}

		public void CommitToEnable()
		{
			// The item's Enabled setter is called only when the value actually changes.
			if (ToEnable != Enabled)
				Enabled = ToEnable;
		}

		public abstract bool Enabled { get; set;}
		public abstract bool Visible { get;}

		public abstract string Text { get; set;}

		public override string ToString()
		{
			// Gives the full type name followed by the command name in parentheses.
			return string.Format("{0}({1})", base.ToString(), Name);
		}

		protected void Execute(params object[] args)
		{
			Commands.TryExecute(Name, args);
		}
	}

	public class SbItemCmdUiInfo : CmdUiInfo
	{
		private TD.SandBar.ToolbarItemBase _toolbarItemBase;

		public SbItemCmdUiInfo(string memberName, TD.SandBar.ToolbarItemBase toolbarItemBase)
			: base(memberName)
		{
			_toolbarItemBase = toolbarItemBase;
			// From here on, every activation of the item runs the command.
			toolbarItemBase.Activate += new EventHandler(Item_Activate);
		}

		public override bool Enabled
		{
			get { return _toolbarItemBase.Enabled; }
			set { _toolbarItemBase.Enabled = value; }
		}

		public override bool Visible
		{
			get { return _toolbarItemBase.Visible; }
		}

		void Item_Activate(object sender, EventArgs e)
		{
			TD.SandBar.ButtonItemBase item = sender as TD.SandBar.ButtonItemBase;
			// The sender must be a ButtonItemBase; its Checked state becomes the command's only
			// argument.
			Execute(item.Checked);
		}

		public override string Text
		{
			get { return _toolbarItemBase.Text; }
			set { _toolbarItemBase.Text = value; }
		}
	}

	public class SbComboBoxCmdUiInfo : CmdUiInfo
	{
		private TD.SandBar.ComboBoxItem _comboBoxItem;

		public SbComboBoxCmdUiInfo(string memberName, TD.SandBar.ComboBoxItem comboBoxItem)
			: base(memberName)
		{
			_comboBoxItem = comboBoxItem;
			comboBoxItem.ComboBox.KeyPress += new KeyPressEventHandler(ComboBox_KeyPress);
			comboBoxItem.ComboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
		}

		public override bool Enabled
		{
			get { return _comboBoxItem.Enabled; }
			set { _comboBoxItem.Enabled = value; }
		}

		public override bool Visible
		{
			get { return _comboBoxItem.Visible; }
		}

		void ComboBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Pressing Enter takes the same path as picking an entry, so typed text also runs the
			// command.
			if ('\r' == e.KeyChar)
				ComboBox_SelectedIndexChanged(sender, EventArgs.Empty);
		}

		void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			TD.SandBar.FlatComboBox cb = sender as TD.SandBar.FlatComboBox;
			// The combo box's current text becomes the command's only argument.
			Execute(cb.Text);
		}

		public override string Text
		{
			get { return _comboBoxItem.Text; }
			set { _comboBoxItem.Text = value; }
		}
	}

	public class DnbItemCmdUiInfo : CmdUiInfo
	{
		private DevComponents.DotNetBar.ButtonItem _buttonItem;

		public DnbItemCmdUiInfo(string memberName, DevComponents.DotNetBar.ButtonItem buttonItem)
			: base(memberName)
		{
			_buttonItem = buttonItem;
			buttonItem.Click += new EventHandler(ButtonItem_Click);
		}

		public override bool Enabled
		{
			get { return _buttonItem.Enabled; }
			set { _buttonItem.Enabled = value; }
		}

		public override bool Visible
		{
			get { return _buttonItem.Visible; }
		}

		void ButtonItem_Click(object sender, EventArgs e)
		{
			// Runs the command without arguments.
			Execute();
		}

		public override string Text
		{
			get { return _buttonItem.Text; }
			set { _buttonItem.Text = value; }
		}
	}
}
