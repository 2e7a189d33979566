using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace DotNetBrowser
{
    /// <summary>
    /// Renaming this root changes the XML element name, so files saved under the old name would
    /// fail to deserialize and be deleted by Load.
    /// </summary>
    [XmlRoot("DotNetBrowserConfig")]
    public class Config
    {
        [XmlIgnore]
        private const string IsoFilename = "DotNetBrowser.Config";

        [XmlIgnore]
        private XmlSerializer _xmlSerializer;

        [XmlIgnore]
        private IsolatedStorageFileStream _isoStream;

        [XmlIgnore]
        private IsolatedStorageFile _isoFile;


        /// <summary>
        /// Returns the XmlSerializer instance used for serializing this Config instance.
        /// </summary>
        private XmlSerializer Serializer
        {
            get
            {
                if (_xmlSerializer == null)
                {
                    _xmlSerializer = new XmlSerializer(this.GetType());
                }
                return _xmlSerializer;
            }
        }

        /// <summary>
        /// Returns the IsolatedStorageFileStream instance used for saving and loading the Config.
        /// </summary>
        private IsolatedStorageFileStream IsoStream
        {
            get
            {
                if (_isoStream == null)
                {
                    _isoStream = new IsolatedStorageFileStream(
                        IsoFilename, FileMode.OpenOrCreate, 
                        FileAccess.ReadWrite, IsoFile);
                }
                return _isoStream;
            }
        }

        /// <summary>
        /// Returns the IsolatedStorageFile instance used for saving and loading the Config.
        /// </summary>
        private IsolatedStorageFile IsoFile
        {
            get
            {
                if (_isoFile == null)
                {
                    // Scoped per user and per assembly identity, so each user gets a separate
                    // config file.
                    _isoFile = IsolatedStorageFile.GetUserStoreForAssembly();
                }
                return _isoFile;
            }
        }

        /// <summary>
        /// Closes and nulls all objects used for Config serialization and
        /// deserialization.
        /// </summary>
        private void CloseIsoStorage()
        {
            if (_isoStream != null)
            {
                _isoStream.Close();
                _isoStream = null;
            }

            if (_isoFile != null)
            {
                _isoFile.Close();
                _isoFile = null;
            }
        }

        /// <summary>
        /// Attempts to load the Config from IsolatedStorage.
        /// An empty Config is created, if Load fails.
        /// </summary>
        public static Config Load()
        {
            Config newConfig = new Config();
            try
            {
                // OpenOrCreate leaves an empty file on first run. Return defaults here rather than
                // deserialize an empty stream, which would throw.
                if (newConfig.IsoStream.Length == 0)
                {
                    return newConfig;
                }

                try
                {
                    // Returns the deserialized instance, not newConfig. Its storage fields start
                    // null and are opened only when Save runs.
                    return (Config)newConfig.Serializer.Deserialize(newConfig.IsoStream);
                }
                catch
                {
                    // Delete invalid settings config file and return a new
                    // (empty) config.
                    newConfig.CloseIsoStorage();
                    // The stream must be closed before the file can be deleted. IsoFile then
                    // reopens the store, because CloseIsoStorage nulled it.
                    newConfig.IsoFile.DeleteFile(IsoFilename);
                    return new Config();
                }
            }
            catch (Exception exc)
            {
                // Reached when the store cannot be opened or the delete fails. Defaults are used
                // either way.
                Trace.WriteLine("Could not load config file: " + exc);
                return new Config();
            }
            finally
            {
                // Runs after every return above. A second call is a no-op because CloseIsoStorage
                // nulls both fields.
                newConfig.CloseIsoStorage();
            }
        }

        /// <summary>
        /// Reset to default.
        /// </summary>
        public static void Reset()
        {
            Config newConfig = new Config();
            
            // Nothing is caught here, so a failing delete propagates to the caller once the
            // store is closed.
            try
            {
                newConfig.IsoFile.DeleteFile(IsoFilename);
            }
            finally
            {
                newConfig.CloseIsoStorage();
            }
        }

        /// <summary>
        /// Attempts to save the current instance of Config to IsolatedStorage.
        /// </summary>
        public void Save()
        {
            try
            {
                // Set to 0 and serialize to throw away old data.
                IsoStream.SetLength(0);
                // Without the truncation, a shorter document leaves old bytes behind. For example,
                // 400 new bytes over a 500-byte file leave 100 stale bytes, which break the XML on
                // the next Load.
                Serializer.Serialize(IsoStream, this);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Could not save config file: " + exc);
            }
            finally
            {
                CloseIsoStorage();
            }
        }


        /// <summary>
        /// Initializer values are kept when the file is absent or an element is missing from the
        /// XML.
        /// </summary>
        private int _windowWidth = 1024;
        /// <summary>
        /// Window width.
        /// </summary>
        public int WindowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }

        private int _windowHeight = 640;
        /// <summary>
        /// Window height.
        /// </summary>
        public int WindowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }

        private int _treeWidth = 305;
        /// <summary>
        /// Width of the tree control.
        /// </summary>
        public int TreeWidth
        {
            get { return _treeWidth; }
            set { _treeWidth = value; }
        }

        /// <summary>
        /// Defaults to FormWindowState.Normal, the enum's zero value.
        /// </summary>
        private FormWindowState _winState;
        /// <summary>
        /// The FormWindowState.
        /// </summary>
        public FormWindowState WindowState
        {
            get { return _winState; }
            set { _winState = value; }
        }

        /// <summary>
        /// Stays empty when the saved XML has no entries.
        /// </summary>
        private StringCollection _userAssemblyPaths = new StringCollection();

        /// <summary>
        /// Gets or sets the list of user assembly locations.
        /// </summary>
        public StringCollection UserAssemblyPaths
        {
            get { return _userAssemblyPaths; }
            set { _userAssemblyPaths = value; }
        }
    
        private bool _enableObjectInspection = true;

        /// <summary>
        /// True if ObjectInspector usage is enabled,
        /// false otherwise.
        /// </summary>
        public bool EnableObjectInspection
        {
           get { return _enableObjectInspection; }
           set { _enableObjectInspection = value; }
        }
    }
}
