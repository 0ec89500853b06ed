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
		private int _count;
		
		public JoinedText():this(", ")
		{
			
		}
		
		public JoinedText(string joiner)
		{
			_joiner = joiner;
		}

		public void Append(string part)
		{
			// No joiner before the first part, so one part yields just that part; an empty first part
			// still counts.
			if(_count++ > 0) { _sb.Append(_joiner); }
			_sb.Append(part);
		}

		public override string ToString()
		{
			return _sb.ToString();
		}
	}
}
