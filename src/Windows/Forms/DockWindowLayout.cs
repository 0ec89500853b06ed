using System.Windows.Forms;
using System.Xml.Serialization;

using SandDock = TD.SandDock;
using SandBar = TD.SandBar;

namespace Peltaro.Windows.Forms {
	public class DockWindowLayout {
		// Stores a repository like SandDockManager or SandBarManager.
		// If any of then (outer or repository layout) change what you saved into this class will be ignored

		public int DockCount;
		/// <summary>
		/// Example: if a saved DockCount of 3 meets 4 containers, SandBar layout loading is
		/// skipped. SandDock layouts get no such count check.
		/// </summary>
		public string DockLayout;

		public void Save(SandDock.SandDockManager sandDockManager) {
			DockCount = sandDockManager.GetDockControls().Length;
			DockLayout = sandDockManager.GetLayout();
		}
		public void Save(SandBar.SandBarManager sandBarManager) {
			DockCount = sandBarManager.GetContainers().Length;
			DockLayout = sandBarManager.GetLayout();
		}
		public void Load(SandDock.SandDockManager sandDockManager) {
			if (DockLayout != null)
				sandDockManager.SetLayout(DockLayout);
		}
		public void Load(SandBar.SandBarManager sandBarManager) {
			if (DockCount != sandBarManager.GetContainers().Length)
				DockLayout = null;

			if (DockLayout != null)
				sandBarManager.SetLayout(DockLayout);
		}
	}
}
