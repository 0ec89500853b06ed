/*
 * Pairs a ulong key with a string value and displays them through a format string, where {0} is
 * the key and {1} is the value.
 */
using System.Collections.Generic;

namespace Peltaro {
	public class UlongStringPair {
		private KeyValuePair<ulong, string> _pair;
		private string _format;
		public UlongStringPair(KeyValuePair<ulong, string> apair, string format) {
			_pair = apair;
			// A null format falls back to "{0} {1}", so key 7 with text "Red" prints "7 Red".
			_format = (format == null) ? "{0} {1}" : format;
		}
		public UlongStringPair(KeyValuePair<ulong, string> apair)
		: this(apair, null) { }
		public UlongStringPair(ulong index, string text,
		string format) : this(new KeyValuePair<ulong, string>(index, text),
		format) { }
		public UlongStringPair(ulong index, string text)
		: this(new KeyValuePair<ulong, string>(index, text), null) { }
		public ulong Key { get { return _pair.Key; } }
		public string Value { get { return _pair.Value; } }
		public override string ToString() {
			return string.Format(_format, _pair.Key, _pair.Value);
		}
	}
}
