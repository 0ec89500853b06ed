/*
 * Keeps ten tab positions both as widths (TabDiffs, the only serialized form) and as absolute
 * stops (Tabs). Setting the widths rebuilds the stops as running sums and raises PropertyChanged.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Peltaro.Windows.Forms {
	public class TabStops : NotifyPropertyChanged {

		private int[] _tabstops = new int[10];
		private int[] _tabdiffs = new int[10];

		public TabStops() {
			// Gives widths of 32 each, so the stops run 32, 64, 96 and so on up to 320.
			StandardTab = 32;
		}

		[XmlIgnore]
		public int[] Tabs {
			get { return _tabstops; }
			set {
				_tabstops = value;
				OnPropertyChanged();
			}
		}

		public int[] TabDiffs {
			get { return _tabdiffs; }
			set {
				_tabdiffs = value;
				// Each stop is the previous stop plus its width; for example, widths 10, 20 and 5
				// give stops 10, 30 and 35.
				_tabstops[0] = _tabdiffs[0];
				for (int i = 1; i < _tabdiffs.Length; i++)
					_tabstops[i] = _tabstops[i-1] + _tabdiffs[i];
				OnPropertyChanged();
			}
		}

		[XmlIgnore]
		[DefaultValue(32)]
		public int StandardTab {
			// Returns the first stop, which equals the first width.
			get { return _tabstops[0]; }
			set {
				for (int i = 0; i < _tabdiffs.Length; i++)
					_tabdiffs[i] = value;
				TabDiffs = _tabdiffs;
			}
		}
		[XmlIgnore]
		public int Count { get { return _tabstops.Length; } }
	}
}
