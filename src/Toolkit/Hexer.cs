using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Text;

namespace Peltaro.Toolkit
{
	/// <summary>
	/// Dumps objects as hex dumps of several serialized forms.
	/// We use this to inspect serialized objects very simply.
	/// </summary>
	public class Hexer
	{		
		/// <summary>
		/// Each serializer runs in its own try block, so a failing one only adds its exception
		/// message and the later ones still run.
		/// </summary>
		public static string ToHex(object obj)
		{
			StringBuilder sb = new StringBuilder();
			
			// axiomatically, we want to  know the type
			sb.Append(obj.GetType().ToString());
			sb.Append(Environment.NewLine);
			sb.Append(Environment.NewLine);
			
			// if it is a stream we simply want the contents
			if(typeof(MemoryStream) == obj.GetType())
			{
				MemoryStream memoryStream = obj as MemoryStream;
				sb.Append(AsHexDump(memoryStream.ToArray()));
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			
			// xml
			try
			{
				StringWriter xmlWriter = new StringWriter();
				// XmlSerializer needs a public type with a parameterless constructor; otherwise
				// the message is appended instead.
				XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
				xmlSerializer.Serialize(xmlWriter, obj);
				sb.Append("XmlSerializer");
				sb.Append(Environment.NewLine);
				sb.Append(xmlWriter.ToString());
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			catch(System.Exception ex)
			{
				sb.Append(ex.Message.ToString());
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}

			// binary
			try
			{
				MemoryStream binaryWriter = new MemoryStream();
				BinaryFormatter formatter = new BinaryFormatter();
				// BinaryFormatter throws for types not marked serializable.
				formatter.Serialize(binaryWriter, obj);
				sb.Append("BinaryFormatter");
				sb.Append(Environment.NewLine);
				sb.Append(AsHexDump(binaryWriter.ToArray()));
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			catch(Exception ex)
			{
				sb.Append(ex.Message.ToString());
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}

			// string writer
			try
			{
				MemoryStream textWriter = new MemoryStream();
				StreamWriter writer = new StreamWriter(textWriter);
				// Writes obj.ToString() through the writer's default UTF-8 encoding; Flush is
				// needed before ToArray or the bytes stay buffered.
				writer.Write(obj);
				writer.Flush();
				sb.Append("StreamWriter");
				sb.Append(Environment.NewLine);
				sb.Append(AsHexDump(textWriter.ToArray()));
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			catch(System.Exception ex)
			{
				sb.Append(ex.Message.ToString());
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}

			return sb.ToString();
		}


		/// <summary>
		/// A Hexdump for displaying bytes
		/// </summary>
		public static string AsHexDump(byte[] bytes)
		{
			StringBuilder Complete	= new StringBuilder(1024);
			StringBuilder HexBytes	= new StringBuilder(1024);
			StringBuilder HexLetters	= new StringBuilder(1024);
			int i = 0;

			for(int b = 0; b < bytes.Length; b++)
			{
				byte HexByte = bytes[b];
				
				// make Byte value printable, if it is not writable, show it as a '.'
				HexBytes.AppendFormat("{0:X2} ", HexByte);
				// Bytes 0x20 to 0x7F show as characters; control and high bytes become '.'.
				if (HexByte > 0x1f && HexByte < 0x80)
					HexLetters.Append((char)HexByte);
				else
					HexLetters.Append('.');
				
				i++;
				// An extra space after every fourth byte groups each 16-byte line into four
				// blocks.
				if(i % 4 == 0)
					HexBytes.Append(' ');

				// if we have aggregated 16 byte, then one line is ready
				if (16 == i)
				{
					// hex bytes and letters make up one line
					Complete.Append(HexBytes);
					Complete.Append(' ');
					Complete.Append(HexLetters);
					Complete.Append(Environment.NewLine);
					HexBytes.Length = 0;
					HexLetters.Length = 0;
					i = 0;
				}
			}
			
			// If the last line was not full, we fill it with blanks
			if (i > 0 && i < 16)
			{
				// Pads a short last line so its letters align with full lines: each missing byte
				// is 3 characters, each missing group space 1, plus the separator. With 10 bytes,
				// 6 are missing and 2 groups lack their space: 2 + 18 + 1 = 21 blanks.
				i = 16 - i;
				int blanks = (i+3)/4 + i*3 + 1;
				HexBytes.Append(' ',blanks);
				Complete.Append(HexBytes);
				Complete.Append(HexLetters);
			}
			
			// Always ends with a newline, so an empty array returns just a newline.
			Complete.Append(Environment.NewLine);
			return Complete.ToString();
		}
	}
}
