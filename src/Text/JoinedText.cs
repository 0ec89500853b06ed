using System.Text;

namespace Peltaro.Text
{
	/// <summary>
	/// Joins appended parts with a separator.
	/// </summary>
	public class JoinedText
	{
		private StringBuilder _sb = new StringBuilder();
		private string _joiner;
		
		public JoinedText():this(", ")
		{
			
		}
		
		public JoinedText(string joiner)
		{
			_joiner = joiner;
		}

		public void Append(string part)
		{
			// No joiner before the first part, so one part yields just that part.
			if(_sb.Length > 0) { _sb.Append(_joiner); }
			_sb.Append(part);
		}

		public override string ToString()
		{
			return _sb.ToString();
		}
	}
}
