/*
 * Holds a text together with its lines, split once at construction, and offers static helpers over
 * plain strings: line splitting and counting, column and line-start tests, escaping of control
 * characters, tab indentation, CR/LF normalization and pixel-based character wrapping. The
 * instance and the static helpers share no state; the instance only reads the lines array that
 * either constructor fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Text.RegularExpressions;
using System.Drawing;

namespace Peltaro.Text
{
    public class TextString
    {

        /// <summary>
        /// StringReader.ReadLine breaks at \r, \n or \r\n and yields no empty line after a final
        /// break, so "a\r\nb\n" gives the lines "a" and "b"; Text keeps the string unchanged.
        /// </summary>
        public TextString(String aString)
        {
            this.Text = aString;

            System.IO.StringReader reader = new System.IO.StringReader(aString);
            System.Collections.Queue queue = new System.Collections.Queue();

            String textLine;
            while((textLine = reader.ReadLine()) != null)
            {
                queue.Enqueue(textLine);
            }

            myLines = new String[queue.Count];
            for(int i = 0; i < myLines.Length; i++)
            {
                myLines[i] = (String)queue.Dequeue();
            }
        }

        /// <summary>
        /// Every element must be a string or the foreach cast throws; Text gets each line followed
        /// by Environment.NewLine, so "a" and "b" give "a", NewLine, "b", NewLine.
        /// </summary>
        public TextString(IList list)
        {
            StringBuilder builder = new StringBuilder();
            foreach (String line in list)
            {
                builder.Append(line);
                builder.Append(Environment.NewLine);
            }

            this.Text = builder.ToString();
            myLines = new String[list.Count];
            list.CopyTo(myLines, 0);
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// An index at or past the end gives an empty string rather than an exception; a negative
        /// index still throws.
        /// </summary>
        public string GetLine(Int32 zeroBasedLine)
        {
            if (zeroBasedLine >= myLines.Length)
                return "";

            return myLines[zeroBasedLine];
        }

        /// <summary>
        /// A column at or past the line's end, including on a missing line, gives an empty string;
        /// otherwise the rest of the line from that column.
        /// </summary>
        public string GetLine(Int32 zeroBasedLine, int zeroBasedColumn)
        {
            String aLine = GetLine(zeroBasedLine);
            if (zeroBasedColumn >= aLine.Length)
                return "";

            return aLine.Substring(zeroBasedColumn);
        }

        /// <summary>
        /// Returns a new array sorted with the default string comparer and leaves the argument
        /// untouched.
        /// </summary>
        public static string[] Sort(string[] stringarray)
        {
            List<string> aStringList = new System.Collections.Generic.List<string>(stringarray);
            aStringList.Sort();

            String[] sortedStrings = new string[stringarray.Length];
            aStringList.CopyTo(sortedStrings);
            return sortedStrings;
        }

        static public string TrimWhitespace(string s)
        {
            return s.Trim(new char[]{'\r', '\n', ' ', '\t'});
        }

        /// <summary>
        /// Unlike the string constructor, a trailing break yields a final empty string, and an
        /// empty text yields no lines at all. CR, LF and CRLF each end a line, so "a\r\nb\n" gives
        /// "a", "b" and "", while LF followed by CR counts as two breaks.
        /// </summary>
        static public string[] GetLines(string aText)
        {
            string s = aText;
            ArrayList strings = new ArrayList();

            for (int nLeft = 0, nRight; nLeft < s.Length; nLeft = nRight)
            {
                // find beginning of next line
                nRight = nLeft;
                while (nRight < s.Length)
                {
                    char c = s[nRight];
                    if (c == '\r' || c == '\n') break;
                    nRight++;
                }

                // add a new substring (line) to the list of lines
                string sub = s.Substring(nLeft, nRight - nLeft);
                strings.Add(sub);

                // position after CrLf
                if (nRight < s.Length && s[nRight] == '\r') nRight++;
                if (nRight < s.Length && s[nRight] == '\n') nRight++;
            }
            if (s.Length > 0)
            {
                if (s[s.Length - 1] == '\r' || s[s.Length - 1] == '\n')
                {
                    strings.Add(""); // final newline has no empty string after it
                }
            }
            return (string[])strings.ToArray(typeof(string));
        }

        /// <summary>
        /// Counts LF only, so breaks written as a lone CR are not included.
        /// </summary>
        static public Int32 GetNewlineCount(string aText)
        {
            Int32 nCount = 0;
            for (Int32 i = 0; i < aText.Length; i++)
            {
                if (aText[i] == '\n') ++nCount;
            }

            return nCount;
        }

        /// <summary>
        /// Walks back from index to just after the nearest preceding LF, and the column is the
        /// distance: "ab\ncd" at index 4 gives 1. index may equal s.Length, and a CR before index
        /// counts as a column.
        /// </summary>
        static public int GetCharColumn(string s, int index)
        {
            int end = index;

            while ((index > 0) && (s[index-1] != '\n'))
            {
                index--;
            }

            int column = end - index;
            return column;
        }

        /// <summary>
        /// The escape pattern matches tab, CR, LF, the pipe and the backslash; the unescape pattern
        /// matches the sequences those become.
        /// </summary>
        static Regex _regexEscape = new Regex("\t|\r|\n|\\||\\\\", RegexOptions.Compiled);
        static MatchEvaluator _matchEvaluatorEscape = new MatchEvaluator(EvaluatorEscape);

        static Regex _regexUnescape = new Regex(@"\\t|\\r|\\n|\\\\|\\0x[0-F][0-F]", RegexOptions.Compiled);
        static MatchEvaluator _matchEvaluatorUnescape = new MatchEvaluator(EvaluatorUnescape);

        [System.Diagnostics.DebuggerStepThrough]
        public static string Escaped(string s)
        {
            return _regexEscape.Replace(s, _matchEvaluatorEscape);
        }

        public static string EvaluatorEscape(Match match)
        {
            // Each match is a single character; the pipe is the only one that reaches default, so
            // it is written as \0x followed by its two-digit hex code.
            char c = match.Groups[0].ToString()[0];
            switch (c)
            {
                case  '\t':  return @"\t";
                case  '\r':  return @"\r";
                case  '\n':  return @"\n";
                case  '\\':  return @"\\";
                default: return @"\0x" + string.Format("{0:X2}", (int) c);
            }
        }

        /// <summary>
        /// Maps each sequence Escaped produces back to its character, scanning left to right so
        /// that an escaped backslash is consumed before the character after it.
        /// </summary>
        public static string Unescaped(string s)
        {
            return _regexUnescape.Replace(s, _matchEvaluatorUnescape);
        }

        public static string EvaluatorUnescape(Match match)
        {
            string m = match.Groups[0].ToString();
            switch (m)
            {
                case  @"\t":   return  "\t";
                case  @"\r":   return  "\r";
                case  @"\n":   return  "\n";
                case  @"\\":   return  "\\";
                case  @"\0x7C":return  "|";
            }

            return "[TODO:"+m+"]";            
        }

        static public bool IsStartOfLine(string s, int index)
        {
            // True at index 0 or directly after a LF; only LF counts as a line break here.
            if ((index > 0) && (s[index - 1] != '\n'))
                return false;

            return true;
        }

        static public string FromClipboard()
        {
            // Returns an empty string when the clipboard holds no text; Clipboard access needs an
            // STA thread.
            System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
            if (iData == null || !iData.GetDataPresent(typeof(System.String)))
                return "";

            string text = (String)iData.GetData(typeof(System.String));
            return text;
        }

        static public string ModifyTabs(string text, bool remove)
        {
            // Splitting on LF leaves each CRLF's CR at the end of its piece. Giving each piece but
            // the last its LF back restores the break when the pieces are appended, e.g. "a\r\nb"
            // gives "a\r\n" and "b", and "a\nb" gives "a\n" and "b".
            string[] lines = text.Split( '\n' );
            int len = lines.Length;
            for ( int i = 0; i < len - 1; ++i )
            {
                lines[i] += "\n";
            }

            StringBuilder result = new StringBuilder( text.Length + len );
            // Removing strips one leading tab or space from each line, so "\t\ta\n b" gives
            // "\ta\nb".
            if ( remove )
            {
                for ( int i = 0; i < len; ++i )
                {
                    string line = lines[i];
                    if ( line.IndexOfAny(new char[] {'\t', ' '}) == 0 )
                    {
                        result.Append( line.Substring(1) );
                    }
                    else
                    {
                        result.Append( line );  
                    }
                }
            }
            else
            {
                for ( int i = 0; i < len; ++i )
                {
                    // Adding puts a tab before every line but skips the empty piece after a final
                    // LF, so "a\nb\n" gives "\ta\n\tb\n" and an empty text stays empty.
                    if ( i != len - 1 || lines[i].Length != 0 )
                    {
                        result.Append( '\t' );
                        result.Append( lines[i] );
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Chooses "an" when the first letter, in either case, is a vowel and "a" otherwise; only
        /// that letter is looked at, and an empty noun makes Substring throw.
        /// </summary>
        static public string NounWithArticle(string noun)
        {
            string article = "a ";
            switch (noun.Substring(0, 1).ToLower())
            {
                case "a":
                case "e":
                case "i":
                case "o":
                case "u":
                    {
                        article = "an ";
                        break;
                    }
            }

            return article + noun;
        }

        /// <summary>
        /// Turns every lone CR and every lone LF into CRLF and keeps existing CRLF pairs; wasReturn
        /// marks a CR whose LF is still owed. "a\nb\rc\r\n" gives "a\r\nb\r\nc\r\n", and "\r\r"
        /// gives "\r\n\r\n".
        /// </summary>
        static public string NormalizeCrLf(string text)
        {
            StringBuilder result = new StringBuilder();
            bool wasReturn = false;
            for (int i = 0; i < text.Length; i++)
            {
                char chr = text[i];
                switch (chr)
                {
                    case '\n':
                        {
                            if (wasReturn)
                                wasReturn = false;
                            else
                                result.Append('\r');

                            break;
                        }
                    case '\r':
                        {
                            if (wasReturn)
                                result.Append('\n');
                            wasReturn = true;
                            break;
                        }
                    default:
                        {
                            if (wasReturn)
                            {
                                result.Append('\n');
                                wasReturn = false;
                            }
                            break;
                        }
                }

                result.Append(chr);
            }

            if (wasReturn)
                result.Append('\n');

            return result.ToString();
        }

        /// <summary>
        /// Wraps each line of text to a pixel width, using the window's Graphics, and breaks
        /// between characters, never at words. Blank lines stay blank, and the wrapped lines are
        /// joined with Environment.NewLine. Each character is measured together with the whole
        /// pending segment, so the cost grows with the square of a segment's length.
        /// </summary>
        static public string CharWrapped(string text, System.Drawing.Font font, float width, IntPtr hwnd)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(hwnd))
            {
                string[] parts = GetLines(text);
                string[] results = new string[parts.Length];

                for (int i = 0; i < parts.Length; i++)
                {
                    string s = parts[i];
                    StringBuilder sb = new StringBuilder();
                    StringBuilder ss = new StringBuilder();
                    String crlf = String.Empty;
                    for (int j = 0; j < s.Length; j++)
                    {
                        char c = s[j];
                        ss.Append(c);
                        int w, h;
                        g.MeasureString(ss.ToString(), font, new SizeF(width, 1f), StringFormat.GenericDefault, out w, out h);
                        Log.Trace(w, h);
                        // MeasureString reports the number of characters that fit the box. Fewer
                        // than were measured means the last character overflowed the width.
                        if (w < ss.Length) // wraps
                        {
                            // The overflowing character is dropped from the segment, the rest is
                            // written after a break (none before the first segment), and that
                            // character starts the next segment.
                            ss.Length -= 1;
                            sb.Append(crlf);
                            sb.Append(ss.ToString());
                            crlf = Environment.NewLine;
                            ss.Length = 0;
                            ss.Append(c);
                        }                            
                    }

                    if (ss.Length != 0)
                    {
                        sb.Append(crlf);
                        sb.Append(ss.ToString());
                    }

                    results[i] = sb.ToString();
                }

                g.Dispose();
                return String.Join(Environment.NewLine, results);
            }
        }



        /// <summary>
        /// myLines is filled by either constructor and read only by GetLine.
        /// </summary>
        private string _text = null;
        private string[] myLines;
    }
}
