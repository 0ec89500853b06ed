// Stand-in for the commercial TD.SandDock toolkit, which no registry serves: only the types and
// members that Peltaro names, built on WinForms. Dock documents are tab pages of a tab control
// that fills its form; the layout system names the selected one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TD.SandDock
{
	public class DockControl : TabPage
	{
		public Size FloatingSize { get; set; }
		public Guid Guid { get; set; }
	}

	public class TabbedDocument : DockControl
	{
	}

	public abstract class LayoutSystemBase
	{
		internal abstract DockControl SelectedControl { get; }
	}

	public class SplitLayoutSystem : LayoutSystemBase
	{
		private LayoutSystemBase[] _children;

		public SplitLayoutSystem(int width, int height, Orientation orientation, LayoutSystemBase[] children)
		{
			_children = children;
		}

		internal override DockControl SelectedControl
		{
			get
			{
				foreach (LayoutSystemBase child in _children)
					if (child.SelectedControl != null)
						return child.SelectedControl;
				return null;
			}
		}
	}

	public class DocumentLayoutSystem : LayoutSystemBase
	{
		private DockControl _selected;

		public DocumentLayoutSystem(int width, int height, DockControl[] controls, DockControl selected)
		{
			_selected = selected;
		}

		internal override DockControl SelectedControl
		{
			get { return _selected; }
		}
	}

	public class DocumentContainer : TabControl
	{
		private LayoutSystemBase _layoutSystem;
		private SandDockManager _manager;

		public DocumentContainer()
		{
			Dock = DockStyle.Fill;
		}

		public LayoutSystemBase LayoutSystem
		{
			get { return _layoutSystem; }
			set
			{
				_layoutSystem = value;
				SelectedTab = value.SelectedControl;
			}
		}

		public SandDockManager Manager
		{
			get { return _manager; }
			set
			{
				_manager = value;
				value.Containers.Add(this);
			}
		}
	}

	public class SandDockManager : System.ComponentModel.Component
	{
		internal List<DocumentContainer> Containers = new List<DocumentContainer>();
		public Rendering.BorderStyle BorderStyle;
		public Control DockSystemContainer;
		public Form OwnerForm;
		public Rendering.Office2003Renderer Renderer;

		public DockControl[] GetDockControls()
		{
			List<DockControl> controls = new List<DockControl>();
			foreach (DocumentContainer container in Containers)
				foreach (TabPage page in container.TabPages)
					controls.Add((DockControl)page);
			return controls.ToArray();
		}

		/// <summary>
		/// One line per container: the documents' Guids in tab order, then the selected index.
		/// </summary>
		public string GetLayout()
		{
			StringBuilder layout = new StringBuilder();
			foreach (DocumentContainer container in Containers)
			{
				foreach (TabPage page in container.TabPages)
					layout.Append(((DockControl)page).Guid).Append(',');
				layout.Append(container.SelectedIndex).Append('\n');
			}
			return layout.ToString();
		}

		public void SetLayout(string layout)
		{
			string[] lines = layout.Split('\n');
			for (int i = 0; i < Containers.Count && i < lines.Length; i++)
			{
				DocumentContainer container = Containers[i];
				string[] parts = lines[i].Split(',');
				for (int order = 0; order < parts.Length - 1; order++)
					foreach (TabPage page in container.TabPages)
						if (((DockControl)page).Guid.ToString() == parts[order])
						{
							container.TabPages.Remove(page);
							container.TabPages.Insert(order, page);
							break;
						}
				container.SelectedIndex = int.Parse(parts[parts.Length - 1]);
			}
		}
	}
}

namespace TD.SandDock.Rendering
{
	public enum BorderStyle
	{
		FlatNoDockingBorders,
	}

	public class Office2003Renderer
	{
	}
}
