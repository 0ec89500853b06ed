/*
 * Static helpers for file system paths. They add or strip trailing directory separators, create
 * missing folders, build backup names, flatten a path's root into plain characters, and reject
 * unusable file names.
 */
using System;
using System.IO;

namespace Peltaro
{
	public class IoNames
	{
		public static string IoCheckedFolderOrFileName(string name)
		{
			// Only existing directories get a trailing separator; files and missing paths are
			// returned unchanged.
			if (Directory.Exists(name))
				return Backslashed(name);
			return name;
		}

		public static string EnsureFolderExistsForPathname(string path)
		{
			string use_path = UnBackslashed(path);
			// The check and the create run under one process-wide lock.
			lock (typeof(AppDomain))
			{
				if (!Directory.Exists(use_path))
					Directory.CreateDirectory(use_path);
			}
			// For example, "C:\data\\" creates "C:\data" and returns "C:\data\".
			return Backslashed(use_path);
		}

		public static string EnsureFolderExistsForFilename(string pathName)
		{
			// For example, "logs\a.txt" gives "logs", and "a.txt" gives an empty folder.
			string folder = Path.GetDirectoryName(pathName);
			// A plain file name has no folder to create.
			if (!string.IsNullOrEmpty(folder))
				EnsureFolderExistsForPathname(folder);
			return pathName;
		}

		private static string BuildHashGuid()
		{
			// x8 formats the hash as eight lowercase hex digits; negative hashes appear in two's
			// complement.
			return Guid.NewGuid().GetHashCode().ToString("x8");
		}

		public static string TimedBackupName(string filename)
		{
			// Appends the local time as two-digit year, month, day, then hours, minutes, seconds
			// and milliseconds, followed by ".bak".
			return string.Format("{0}.{1:yyMMdd.HHmmss.fff}.bak", filename, DateTime.Now);
		}

		public static string Backslashed(string path)
		{
			// Null or empty becomes a single separator.
			if (path == null || path.Length == 0)
			{
				char ch = Path.DirectorySeparatorChar;
				return ch.ToString();
			}
			else if (Path.DirectorySeparatorChar == path[path.Length - 1])
				return path;
			else
				return path + Path.DirectorySeparatorChar;
		}

		public static string UnBackslashed(string path)
		{
			if (path == null || path.Length == 0)
				return string.Empty;
			// Strips every trailing separator: "a\\\\" becomes "a", and "\" becomes "".
			while (path.Length > 0 && Path.DirectorySeparatorChar == path[path.Length - 1])
				path = path.Substring(0, path.Length - 1);
			return path;
		}

		public static string UnRooted(string filePath)
		{
			string root = Path.GetPathRoot(filePath);
			root = root.Replace(Path.DirectorySeparatorChar, '_');
			root = root.Replace(':', '_');
			// Replace swaps one character for one, so root.Length still matches the original root;
			// "C:\dir\f" becomes "C__dir\f", and a relative path stays as it is.
			return root + filePath.Substring(root.Length);
		}

		public static bool IsInvalidFileName(string filename)
		{
			if (string.IsNullOrEmpty(filename))
				return true;
			// Separators count as invalid file name characters, so any name that contains a folder
			// is rejected.
			return -1 != filename.IndexOfAny(Path.GetInvalidFileNameChars());
		}
	}
}
