/*
 * Provides static helpers for Windows Forms. They host a form or control as the only child of a
 * container, clamp a splitter, parse and stringify values, and walk control trees starting from
 * CistalkSystem.WorldView. They also paint a blue gradient and save or restore DataGridView column
 * widths. GetColumnLayout writes widths joined by ", ", and SetColumnLayout parses that text back,
 * because int.TryParse accepts surrounding spaces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using Peltaro.Cistalk;

namespace Peltaro.Windows.Forms
{
	/// <summary>
	/// Helper methods for forms and controls.
	/// </summary>
	public static class GuiHelper
	{
		public static void KeepScreenClean()
		{
			CistalkSystem.WorldView.Update();
			// Sleep(0) gives up the rest of the time slice to other ready threads after the world
			// view repaints.
			Thread.Sleep(0);
		}


		public static Form DemoteForm(Form form)
		{
			form.FormBorderStyle = FormBorderStyle.None;
			form.ShowInTaskbar = false;
			// A form must stop being top-level before it can be added to another control's
			// Controls collection; WinForms throws otherwise.
			form.TopLevel = false;
			form.Dock = DockStyle.Fill;
			return form;
		}


		public static Form ReplaceControlCollection(Control control, Form form)
		{
			control.SuspendLayout();
			// Disposing a child removes it from the collection, so a copy of it is enumerated and
			// every child is disposed.
			foreach(Control oldChild in new System.Collections.ArrayList(control.Controls)) { oldChild.Dispose(); }
			control.Controls.Clear();
			DemoteForm(form);
			control.Controls.Add(form);
			form.Dock = DockStyle.Fill;
			control.ResumeLayout();
			form.Visible = true;
			return form;
		}


		public static Control ReplaceControlCollection(Control control, Control child)
		{
			control.SuspendLayout();
			foreach(Control oldChild in new System.Collections.ArrayList(control.Controls)) { oldChild.Dispose(); }
			control.Controls.Clear();
			control.Controls.Add(child);
			child.Dock = DockStyle.Fill;
			control.ResumeLayout();
			child.Visible = true;
			return child;
		}


		public static void TrySetSplitterDistance(SplitContainer splitContainer, int distance)
		{
			int pane1Min = splitContainer.Panel1MinSize;
			// The largest distance that still leaves the splitter and Panel2 its minimum width.
			int pane2Min = splitContainer.Width - splitContainer.Panel2MinSize - splitContainer.SplitterWidth;
			
			if(distance<pane1Min)distance=pane1Min;
			if(distance>pane2Min)distance=pane2Min;
		
			splitContainer.SplitterDistance = distance;
		}
		
		
		public static int TryParseInt(TextBox tb)
		{
			// Returns 0 for text that is not an integer, which cannot be told apart from a typed
			// "0".
			int i = 0;
			int.TryParse(tb.Text, out i);
			return i;
		}
		
		
		public static string AsString(object anObject)
		{
			return anObject == null ? string.Empty : anObject.ToString();
		}


		public static void OpenWindowsExplorer(string path)
		{
			try {
				// Failures are logged together with the path instead of being thrown to the
				// caller.
				Process.Start("explorer.exe", "/e," + path);
			} catch (Exception ex) {
				Log.Exception(ex, path);
			}
		}

		
		public static bool BelongsTo(Control container, Control child)
		{
			// Starts at the child itself, so a control counts as belonging to itself.
			for (Control c = child; c != null; c = c.Parent)
			{
				if (c == container)
					return true;
			}

			return false;
		}

		
		public static Control GetActiveControl(Control container)
		{
			// Returns the first visible child in collection order, or null when none is visible.
			foreach(Control c in container.Controls)
			{
				if(c.Visible)
				{
					return c;
				}
			}

			return null;
		}


		/// <summary>
		/// Walks the tree breadth-first with the world view first, descending only into visible
		/// controls. The MdiClient is skipped and only the active MDI child is queued, so inactive
		/// MDI children and their contents are left out.
		/// </summary>
		public static List<Control> GetVisibleControls()
		{
			List<Control> foundControls = new List<Control>();
			foundControls.Add(CistalkSystem.WorldView);
			
			Queue<Control> queue = new Queue<Control>();
			foreach(Control c in CistalkSystem.WorldView.Controls)
			{
				if(c.GetType() != typeof(MdiClient) && c.Visible)
				{
					queue.Enqueue(c);
				}
			}
			
			if(CistalkSystem.WorldView.ActiveMdiChild != null)
			{
				queue.Enqueue(CistalkSystem.WorldView.ActiveMdiChild);
			}

			while(queue.Count > 0)
			{
				Control c = queue.Dequeue();
				foundControls.Add(c);
				
				foreach(Control dc in c.Controls)
				{
					if(dc.Visible)
					{
						queue.Enqueue(dc);
					}
				}
				
			}
			
			return foundControls;
		}


		public static void FillRectangleGradient(Graphics graphics, Rectangle rectangle)
		{
			// A gradient brush cannot be built from an empty rectangle.
			if( rectangle.Width == 0
				|| rectangle.Height == 0 ) return; //return if no drawing area

			Color blueTop = Color.FromArgb(223, 237, 254);
			Color blueBottom = Color.FromArgb(142, 179, 231);

			// An angle of 90 runs the gradient downward, from the light top color to the darker
			// bottom one.
			using (var blueBrush = new LinearGradientBrush(rectangle, blueTop, blueBottom, 90))
			{
				graphics.FillRectangle(blueBrush, rectangle);
			}
		}


		/// <summary>
		/// Resize DataGridView columns by a comma delimited string of desired sizes.
		/// </summary>
		public static void SetColumnLayout(DataGridView gridview, string layout)
		{
			if(layout == null) return;

			try
			{
				// Entries map to columns by position. "80,,120" sets the first and third widths
				// and leaves the second. Fewer entries than columns throws at columns[i], which is
				// caught, so the columns already set keep their new widths. Extra entries are
				// ignored.
				string[] columns = layout.Split(',');
				for(int i = 0; i < gridview.Columns.Count; i++)
				{
					int columnWidth;
					if(int.TryParse(columns[i], out columnWidth))
					{
						gridview.Columns[i].Width = columnWidth;
					}
				}
			}
			catch(Exception)
			{
				// its just a column refresh.
			}
		}


		/// <summary>
		/// Returns comma delimited string of DataGridView column sizes.
		/// </summary>
		public static string GetColumnLayout(DataGridView gridview)
		{
			// The default joiner gives text such as "80, 120, 60".
			Peltaro.Text.JoinedText headers = new Peltaro.Text.JoinedText();
			foreach(DataGridViewColumn column in gridview.Columns)
			{
				headers.Append(column.Width.ToString());
			}               
			
			return headers.ToString();
		}
	}
}
