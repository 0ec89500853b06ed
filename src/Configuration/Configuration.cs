/*
 * Holds application-wide names, versions, folders and visual-style setup, plus XmlColor, which
 * stores a Color as four integer attributes for XML serialization. Globals reads each name and
 * version from Application metadata on first access and caches it in a private field. The folder
 * properties build their paths from special folders and those cached values, pass them through
 * IoNames.EnsureFolderExistsForFilename, and cache the result. A setter must run before the first
 * read of any folder property that uses its value, because folders are computed only once.
 */
namespace Peltaro.Configuration
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Reflection;
	using Peltaro.Windows.Forms;
	using System.Drawing;


	public class XmlColor
	{
		[System.Xml.Serialization.XmlAttribute("A")] public int _a;
		[System.Xml.Serialization.XmlAttribute("R")] public int _r;
		[System.Xml.Serialization.XmlAttribute("G")] public int _g;
		[System.Xml.Serialization.XmlAttribute("B")] public int _b;

		/// <summary>
		/// Starts opaque, so XML without an A attribute still deserializes as a fully opaque color.
		/// </summary>
		public XmlColor() { _a = 255; }


		/// <summary>
		/// Keeps the Color itself out of the XML, so only the four integer attributes are written
		/// and read.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public Color Argb
		{
			set
			{
				_a = value.A;
				_r = value.R;
				_g = value.G;
				_b = value.B;
			}
			
			get
			{
				// Color.FromArgb throws if any stored component lies outside 0 to 255, for example
				// after deserializing hand-edited XML.
				return Color.FromArgb(_a, _r, _g, _b);
			}
		}
	}


	/// <summary>
	/// Application wide settings, names, versions and folders.
	/// </summary>
	public static class Globals
	{
		/// <summary>
		/// Enables visual styles by setting <see cref="UseVisualStyles"/>.
		/// 
		/// <para>Unless <code>Application.CompanyName</code> is
		/// <i>Microsoft Corporation</i>, 
		/// <code>Application.SetCompatibleTextRenderingDefault(false)</code>
		/// is called immediately before <code>Application.EnableVisualStyles()</code>.</para>
		/// </summary>
		public static void EnableVisualStyles()
		{
			// Does its work through the property setter, so a second call does nothing.
			Globals.UseVisualStyles = true;
		}


		private static bool _useVisualStyles;

		public static bool UseVisualStyles
		{
			get
			{
				return _useVisualStyles;
			}

			set
			{
				// Runs the rendering setup only when the value actually changes.
				if( _useVisualStyles != value )
				{
					_useVisualStyles = value;
					
					// Microsoft controls are compatible with visual styles
					if( Application.CompanyName != "Microsoft Corporation" )
					{
						// do not let a third party control alter the TextRenderingHint calculation.
						Application.SetCompatibleTextRenderingDefault(false);
					}
					
					// this must happen after any calling of SetCompatibleTextRenderingDefault()
					Application.EnableVisualStyles();
				}
			}
		}
		
		
		public static AppSettings AppSettings;

		private static string
			_companyName,
			_productName,
			_productVersion,
			_settingsVersion,
			_settingsFolder,
			_personalFolder,
			_commonApplicationDataFolder;
	
		public static string CompanyName
		{
			get
			{
				// Keeps only the first space-separated word, so a two-word company name yields its
				// first word.
				if(_companyName == null)
					_companyName = Application.CompanyName.Split(' ')[0];
				return _companyName;
			}
			set { _companyName = value; }
			
		}


		public static string ProductName
		{
			// eg. "LoginDialoger"
			get
			{
				if(_productName == null)
				{
					string productName = Application.ProductName;

					// Falls back to the executable's file name, extension included.
					if (productName == null)
						productName = Path.GetFileName(Application.ExecutablePath);

					_productName = productName;
				}
				
				return _productName;
			}
			
			set { _productName = value; }
		}


		public static string ProductVersion
		{
			// eg. "3.0"
			get
			{
				if(_productVersion == null)
				{
					// A product version with fewer than two dot-separated parts makes the indexing
					// throw. The catch shows a message box and leaves the field null, so this read
					// returns null and the next read tries again.
					try
					{
						// eg. "3.0.1.0"
						string[] versions = Application.ProductVersion.Split('.');
						
						// eg. "3", "0"
						_productVersion = versions[0] + '.' + versions[1];
					}
					catch(Exception ex)
					{
						Assembly asm = System.Reflection.Assembly.GetEntryAssembly();
						MessageBox.Show(string.Format(
								"Did you create an exe and dll with the same name?\n\n{0}\n\n{1}",
								asm.FullName,
								ex
							));
					}
				}
				
				return _productVersion;
			}
			
			set { _productVersion = value; }
		}

		public static string SettingsVersion
		{
			// eg. "3.1"
			get
			{
				if(_settingsVersion == null)
				{
					// 3.0.20.1
					string[] versions = Application.ProductVersion.Split('.');
					
					// eg. "3.1"
					_settingsVersion = string.Format("{0}.{1}", versions[0], versions[3]);
				}
				return _settingsVersion;
			}
			
			set { _settingsVersion = value; }
		}

		/// <summary>
		/// Recomputed on every read from ProductVersion, so a ProductVersion set with more parts is
		/// trimmed to two here.
		/// </summary>
		public static string ShortVersion
		{
			// eg. "3.0"
			get { string[] versions = ProductVersion.Split('.'); return versions[0] + '.' + versions[1]; }
		}

		/// <summary>
		/// For example, ProductName "X" and version "3.0" give "X 3.0".
		/// </summary>
		public static string ProductTitle
		{
			// eg. "LoginDialoger 3.0"
			get { return string.Concat(ProductName, ' ', ShortVersion); }
		}


		public static string PersonalFolder
		{
			// Personal\<productname>\
			get
			{
				if(_personalFolder == null)
					_personalFolder = IoNames.EnsureFolderExistsForFilename(
						string.Format(@"{0}\{1}\", 
							Environment.GetFolderPath(Environment.SpecialFolder.Personal),
							ProductName));
				return _personalFolder;
			}
		}

		public static string CommonApplicationDataFolder
		{
			// CommonApplicationData\<productname>\
			get
			{
				if(_commonApplicationDataFolder == null)
					_commonApplicationDataFolder = IoNames.EnsureFolderExistsForFilename(
						string.Format(@"{0}\{1}\", 
							Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
							ProductName));
				return _commonApplicationDataFolder;
			}
		}

		public static string SettingsFolder
		{
			// LocalApplicationData\<companyname>\<productname>\<settingsversion>\
			get
			{
				// Cached on first read and has no setter, so later changes to CompanyName,
				// ProductName or SettingsVersion do not move it.
				if(_settingsFolder == null)
					_settingsFolder = IoNames.EnsureFolderExistsForFilename(
						string.Format(@"{0}\{1}\{2}\{3}\",
							Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
							CompanyName,
							ProductName,
							SettingsVersion));
				return _settingsFolder;
			}
		}

		/// <summary>
		/// Computed once at type initialization from ProductName, so assigning ProductName
		/// afterwards does not change this URL.
		/// </summary>
		public static string HtmlHelpUrl = string.Format("{0}\\{1}.chm", Application.StartupPath, ProductName);
	}
}
