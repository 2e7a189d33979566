using System;
using System.Security.Cryptography;
using System.Text;
using Sydavan.StateServer;

namespace Sydavan.Client
{
	/// <summary>
	/// Identifies a stored object: the id of the application that owns it and a 16- or 32-byte key,
	/// with the text the key was made from, when there is one.
	/// </summary>
	[Serializable]
	public class StateServerKey
	{
		private static uint _defaultAppId;

		private readonly uint _appId;
		private readonly byte[] _key;
		private readonly string _keyString;
		private readonly bool _isSessionKey;

		/// <summary>
		/// A key of the default application (<see cref="DefaultAppId"/>).
		/// </summary>
		public StateServerKey( byte[] key, string keyString ) : this( DefaultAppId, key, keyString )
		{}

		public StateServerKey( uint appId, byte[] key, string keyString )
		{
			if( key == null )
				throw new ArgumentNullException( "key" );
			_appId = appId;
			_key = key;
			_keyString = keyString;
		}

		public StateServerKey( string keyString, byte[] key, uint appId ) : this( appId, key, keyString )
		{}

		internal StateServerKey( ObjectKey key ) : this( key.AppId, key.Key, key.KeyString )
		{
			_isSessionKey = key.IsSession;
		}

		/// <summary>
		/// The key of an ASP.NET session: the SHA-256 of the session id under the default
		/// application, so ASP.NET and COM callers reach the same session.
		/// </summary>
		internal static StateServerKey ForSession( string sessionId )
		{
			if( sessionId == null )
				throw new ArgumentNullException( "sessionId" );
			byte[] hash = SHA256.Create( ).ComputeHash( Encoding.UTF8.GetBytes( sessionId ) );
			return new StateServerKey( new ObjectKey( DefaultAppId, hash, sessionId, true ) );
		}

		/// <summary>
		/// Process-wide: the application id that keys built without one belong to.
		/// </summary>
		public static uint DefaultAppId
		{
			get { return _defaultAppId; }
			set { _defaultAppId = value; }
		}

		public static uint AppNameToId( string appName )
		{
			return AppNameToId( appName, false );
		}

		/// <summary>
		/// Asks the server for the id of an application name, registering the name on first use.
		/// </summary>
		public static uint AppNameToId( string appName, bool registerForEvents )
		{
			uint appId = DataAccessor.Call( s => s.AppNameToId( appName ) );
			if( registerForEvents )
				RegisterForEvents( appId );
			return appId;
		}

		/// <summary>
		/// Makes this process the receiver of the expiry events of the application's objects
		/// (<see cref="DataAccessor.ObjectExpired"/>).
		/// </summary>
		public static void RegisterForEvents( uint appId )
		{
			DataAccessor.RegisterForEvents( appId );
		}

		public bool IsSessionKey
		{
			get { return _isSessionKey; }
		}

		public uint AppId
		{
			get { return _appId; }
		}

		public byte[] ToByteArray( )
		{
			return ( byte[] )_key.Clone( );
		}

		/// <summary>
		/// The text the key was made from, or null.
		/// </summary>
		public string GetKeyString( )
		{
			return _keyString;
		}

		internal ObjectKey ToObjectKey( )
		{
			return new ObjectKey( _appId, _key, _keyString, _isSessionKey );
		}

		/// <summary>
		/// The key string, or the key bytes in hex when there is none.
		/// </summary>
		public override string ToString( )
		{
			return _keyString ?? BitConverter.ToString( _key ).Replace( "-", "" );
		}
	}
}
