/*
 * Builds the example window in code: a toolbar of five edit items of two ButtonItem types from
 * different namespaces, two text boxes and a log list. Once the form is first shown, its controls
 * are registered with CommandUis and updated.
 */
using System;
using System.Windows.Forms;
using Peltaro.Cmd;
using Peltaro.Windows.Forms;

namespace Peltaro.Example
{
	/// <summary>
	/// Two text boxes, the live log and a toolbar whose items are named after the Edit commands.
	/// </summary>
	public class MainForm : Form
	{
		ToolStrip cToolStrip;
		TD.SandBar.ButtonItem cEditUndo;
		TD.SandBar.ButtonItem cEditCut;
		TD.SandBar.ButtonItem cEditCopy;
		TD.SandBar.ButtonItem cEditPaste;
		DevComponents.DotNetBar.ButtonItem cEditSelectAll;
		TextBox cFirstText;
		TextBox cSecondText;
		LogListBox cLogListBox;

		public MainForm()
		{
			cEditUndo=new TD.SandBar.ButtonItem();
			cEditUndo.Text="Undo";
			cEditCut=new TD.SandBar.ButtonItem();
			cEditCut.Text="Cut";
			cEditCopy=new TD.SandBar.ButtonItem();
			cEditCopy.Text="Copy";
			cEditPaste=new TD.SandBar.ButtonItem();
			cEditPaste.Text="Paste";
			cEditSelectAll=new DevComponents.DotNetBar.ButtonItem();
			cEditSelectAll.Text="Select All";
			cToolStrip=new ToolStrip();
			// AddRange takes a ToolStripItem array, so every item type placed on this toolbar must
			// be a ToolStripItem.
			cToolStrip.Items.AddRange(new ToolStripItem[] { cEditUndo, cEditCut, cEditCopy, cEditPaste, cEditSelectAll });
			cToolStrip.Name="cToolStrip";
			cFirstText=new TextBox();
			cFirstText.Name="cFirstText";
			cFirstText.SetBounds(12, 36, 360, 20);
			cSecondText=new TextBox();
			cSecondText.Name="cSecondText";
			cSecondText.SetBounds(12, 64, 360, 20);
			cLogListBox=new LogListBox();
			cLogListBox.Name="cLogListBox";
			cLogListBox.Dock=DockStyle.None;
			// Dock is cleared before the bounds are set so the explicit position and size hold. At
			// the 584 x 364 client size the list leaves a 12-pixel margin right and below (12 +
			// 560 = 572, 92 + 260 = 352), which the four-side anchor keeps as the form is resized.
			cLogListBox.SetBounds(12, 92, 560, 260);
			cLogListBox.Anchor=AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
			ClientSize=new System.Drawing.Size(584, 364);
			Controls.Add(cLogListBox);
			Controls.Add(cSecondText);
			Controls.Add(cFirstText);
			Controls.Add(cToolStrip);
			Name="MainForm";
			Text="Peltaro Example";
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Items count as command UIs only while they are visible, so they are registered now.
			CommandUis.RegisterControls(this);
			// Updating right after registration gives the newly registered items their first state
			// at once.
			CommandUis.Update();
		}
	}
}
