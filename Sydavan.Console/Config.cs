/*
 * Keeps window size, tree width and window state for the current user as XML in isolated storage.
 * Load builds a throwaway instance to open the store and the stream, then returns that instance, a
 * deserialized one, or fresh defaults. Save writes this instance back. Both open the store lazily
 * through IsoFile and IsoStream and close them in finally, so each call opens them again.
 */
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using Sydavan;

namespace Sydavan.Console
{
	[XmlRoot("SydavanConsoleConfig")]
	public class Config {

		[XmlIgnore] const string IsoFilename = "SydavanConsole.Config";
		[XmlIgnore] XmlSerializer _xmlSerializer = null;
		[XmlIgnore] IsolatedStorageFileStream _isoStream = null;
		[XmlIgnore] IsolatedStorageFile _isoFile = null;
	
		/// <summary>
		/// These defaults apply when no saved file exists or the saved file cannot be read.
		/// </summary>
		private int       _windowWidth = 518;
		private int       _windowHeight = 557;
		private int       _treeWidth = 160;
		private FormWindowState _winState;

		public Config() {}

		public int WindowWidth
		{
			get { return _windowWidth; }
			set { _windowWidth = value; }
		}

		public int WindowHeight
		{
			get { return _windowHeight; }
			set { _windowHeight = value; }
		}

		public int TreeWidth
		{
			get { return _treeWidth; }
			set { _treeWidth = value; }
		}

		public FormWindowState WindowState
		{
			get { return _winState; }
			set { _winState = value; }
		}

		public static Config Load() 
		{
			// Load from isolated storage.
			Config cfg = new Config();
			try 
			{
				// An empty stream means OpenOrCreate has just made the file, so the defaults are
				// returned.
				if ( cfg.IsoStream.Length == 0 ) 
				{
					// No config, go create new config.
					return cfg;
				}
				else 
				{
					try 
					{
						return (Config) cfg.Serializer.Deserialize ( cfg.IsoStream );
					} 
					catch 
					{
						// Could not deserialize, delete file and create new configuration
						cfg.CloseIsoStorage();
						// CloseIsoStorage has nulled _isoFile, so IsoFile opens the store again
						// for this delete, and the finally block closes it once more.
						cfg.IsoFile.DeleteFile ( Config.IsoFilename );
						return new Config();
					}
				}
			}
			catch ( System.Exception ex ) 
			{
                Trace.WriteLine("** couldn't load " + IsoFilename + " from isolated storage: " + ex);
				return new Config();
			}
			finally 
			{
				cfg.CloseIsoStorage();
			}
		}

		public void Save() 
		{
			try 
			{
				// Truncating first stops a shorter document from leaving the tail of an older,
				// longer one in the file.
				IsoStream.SetLength ( 0 );
				Serializer.Serialize ( IsoStream, this );
			} 
			catch ( System.Exception ex ) 
			{
                Trace.WriteLine("** couldn't save " + IsoFilename + " to isolated storage: " + ex);
			}
			finally 
			{
				CloseIsoStorage();
			}
		}

		XmlSerializer Serializer 
		{
			get 
			{
				if ( _xmlSerializer == null ) 
				{
					_xmlSerializer = new XmlSerializer ( GetType ( ) );
				}
				return this._xmlSerializer;
			}	
		}

		IsolatedStorageFileStream IsoStream 
		{
			get 
			{
				if ( _isoStream == null ) 
				{
					_isoStream = new IsolatedStorageFileStream ( IsoFilename, FileMode.OpenOrCreate,
						FileAccess.ReadWrite, IsoFile ); 
				}
				return _isoStream;
			}
		}

		IsolatedStorageFile IsoFile 
		{
			get 
			{
				if ( _isoFile == null ) 
				{
					_isoFile = IsolatedStorageFile.GetUserStoreForAssembly ( ); 				
				}
				return this._isoFile;
			}

		}

		/// <summary>
		/// Nulling the fields lets the lazy properties open the store and the stream again on the
		/// next Load or Save.
		/// </summary>
		void CloseIsoStorage() 
		{
			if ( _isoStream != null ) 
			{
				_isoStream.Close();
				_isoStream = null;
			}
			if ( _isoFile != null ) 
			{
				_isoFile.Close();
				_isoFile = null;
			}
		}
	}
}
