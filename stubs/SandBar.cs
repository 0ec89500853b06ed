// Stand-in for the commercial TD.SandBar toolkit, which no registry serves: only the types and
// members that Peltaro names, built on WinForms. Toolbar items are ToolStrip buttons that raise
// Activate when clicked; the manager keeps the toolbars of its form.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TD.SandBar
{
	public class ToolbarItemBase : ToolStripButton
	{
		public event EventHandler Activate;

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Activate != null)
				Activate(this, e);
		}
	}

	public class ButtonItemBase : ToolbarItemBase
	{
	}

	public class ButtonItem : ButtonItemBase
	{
	}

	/// <summary>
	/// With sub-items a click drops them down; without, it activates like a button.
	/// </summary>
	public class MenuItemBase : ButtonItemBase
	{
		private ContextMenuStrip _dropDown = new ContextMenuStrip();

		public ToolStripItemCollection Items
		{
			get { return _dropDown.Items; }
		}

		protected override void OnClick(EventArgs e)
		{
			if (Items.Count == 0)
				base.OnClick(e);
			else
				_dropDown.Show(Parent, Bounds.Left, Bounds.Bottom);
		}
	}

	public class DropDownMenuItem : MenuItemBase
	{
	}

	public class ContainerBarTitleBarMenuItem : MenuItemBase
	{
	}

	public class LabelItem : ToolbarItemBase
	{
	}

	public class StatusBarItem : ToolbarItemBase
	{
	}

	public class ProgressBarItem : ToolbarItemBase
	{
	}

	public class FlatComboBox : ComboBox
	{
	}

	public class ComboBoxItem : ToolStripControlHost
	{
		public ComboBoxItem()
			: base(new FlatComboBox())
		{
		}

		public FlatComboBox ComboBox
		{
			get { return (FlatComboBox)Control; }
		}
	}

	/// <summary>
	/// Manages the toolbars (ToolStrips) placed directly on its owner form.
	/// </summary>
	public class SandBarManager : System.ComponentModel.Component
	{
		public Form OwnerForm;

		public ToolStrip[] GetContainers()
		{
			List<ToolStrip> bars = new List<ToolStrip>();
			foreach (Control control in OwnerForm.Controls)
				if (control is ToolStrip)
					bars.Add((ToolStrip)control);
			return bars.ToArray();
		}

		/// <summary>
		/// One line per toolbar in z-order: name, visibility and bounds.
		/// </summary>
		public string GetLayout()
		{
			StringBuilder layout = new StringBuilder();
			foreach (ToolStrip bar in GetContainers())
				layout.AppendFormat("{0},{1},{2},{3},{4},{5}\n", bar.Name, bar.Visible,
					bar.Left, bar.Top, bar.Width, bar.Height);
			return layout.ToString();
		}

		public void SetLayout(string layout)
		{
			string[] lines = layout.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			for (int order = 0; order < lines.Length; order++)
			{
				string[] parts = lines[order].Split(',');
				Control bar = OwnerForm.Controls[parts[0]];
				if (bar == null)
					continue;
				OwnerForm.Controls.SetChildIndex(bar, order);
				bar.Visible = bool.Parse(parts[1]);
				bar.Bounds = new Rectangle(int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
			}
		}
	}
}
