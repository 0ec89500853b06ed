/*
 * Implements text-editing commands for a TextBoxBase. The base class receives the box through a
 * write-only property and is executable only while that box has focus. Each subclass maps Execute
 * to a single TextBoxBase operation.
 */
using System.Windows.Forms;
using Peltaro.Cistalk;
using Peltaro;

namespace Peltaro.Cmd {
	/// <summary>
	/// Summary description for Edit.
	/// </summary>
	[CommandUi(typeof(TextBoxBase))]
	public class EditCommand:Command {
		protected TextBoxBase _tb;
		public TextBoxBase	TextBoxBase {
			set {
				_tb=value;
			}
		}
		public override bool CanExecute() {
			// TextBoxBase must be assigned first; if it is not, _tb is null and this call throws.
			return _tb.Focused;
		}
	}
	public class EditUndo:EditCommand {
		public override void Execute() {
			_tb.Undo();
		}
	}
	public class EditCut:EditCommand {
		public override void Execute() {
			_tb.Cut();
		}
	}
	public class EditCopy:EditCommand {
		public override void Execute() {
			_tb.Copy();
		}
	}
	public class EditPaste:EditCommand {
		public override void Execute() {
			_tb.Paste();
		}
	}
	public class EditSelectAll:EditCommand {
		public override void Execute() {
			_tb.SelectAll();
		}
	}
}
