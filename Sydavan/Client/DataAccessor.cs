using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Sydavan.StateServer;

namespace Sydavan.Client
{
	/// <summary>
	/// Reads and writes one stored object on the StateServer named by the SYDAVAN_SERVER setting.
	/// </summary>
	/// <remarks>
	/// Each accessor has its own lock id. IsLocked is the accessor's record of holding the lock:
	/// set by a successful lock, a locking read or a locked create; cleared by ReleaseLock,
	/// an unlocking Update and Delete. A server that cannot be reached gives
	/// LocalServiceUnavailableException.
	/// </remarks>
	public class DataAccessor : IDisposable
	{
		/// <summary>
		/// A timeout in minutes that never expires.
		/// </summary>
		public const int InfiniteTimeout = -1;

		private static readonly object _serverLock = new object( );
		private static bool _channelRegistered;
		private static string _url;
		private static StateServerService _server;
		private static readonly object _gate = new object( );
		private static int _concurrentRequests;
		private static int _activeRequests;
		private static readonly string _eventOwner = Guid.NewGuid( ).ToString( );
		private static Thread _eventPoller;
		private static readonly Dictionary<string, KeyValuePair<long, WeakReference>> _cache = new Dictionary<string, KeyValuePair<long, WeakReference>>( );

		protected readonly StateServerKey _key;
		/// <summary>
		/// Identifies this accessor's lock on the server.
		/// </summary>
		protected string _lockId = Guid.NewGuid( ).ToString( );
		protected bool _isLocked;
		private bool _lockWhenReading;
		private bool _allowCaching;

		public DataAccessor( StateServerKey key, bool lockWhenReading )
		{
			if( key == null )
				throw new ArgumentNullException( "key" );
			_key = key;
			_lockWhenReading = lockWhenReading;
		}

		public DataAccessor( StateServerKey key ) : this( key, false )
		{}

		/// <summary>
		/// A Guid key of the default application.
		/// </summary>
		public DataAccessor( Guid key, bool lockWhenReading )
			: this( new StateServerKey( key.ToByteArray( ), key.ToString( ) ), lockWhenReading )
		{}

		public DataAccessor( Guid key ) : this( key, false )
		{}

		/// <summary>
		/// The accessor of an ASP.NET session (IsSessionKey is true).
		/// </summary>
		public DataAccessor( string sessionId ) : this( StateServerKey.ForSession( sessionId ), false )
		{}

		public static DataAccessor CreateDataAccessor( StateServerKey key, bool lockWhenReading )
		{
			return new DataAccessor( key, lockWhenReading );
		}

		#region Server connection
		/// <summary>
		/// The remote server object at ServerAddress.Url, fetched again when the setting changes.
		/// </summary>
		private static StateServerService Server
		{
			get
			{
				lock( _serverLock )
				{
					if( !_channelRegistered )
					{
						// A client channel under its own name, so it can sit beside other TCP channels.
						ChannelServices.RegisterChannel( new TcpClientChannel( "SydavanClient", new BinaryClientFormatterSinkProvider( ) ), false );
						_channelRegistered = true;
					}
					string url = ServerAddress.Url;
					if( url != _url )
					{
						_server = ( StateServerService )Activator.GetObject( typeof( StateServerService ), url );
						_url = url;
					}
					return _server;
				}
			}
		}

		/// <summary>
		/// Makes one server call, waiting while ConcurrentRequests calls are running.
		/// </summary>
		protected internal static T Call<T>( Func<StateServerService, T> call )
		{
			lock( _gate )
			{
				while( _concurrentRequests > 0 && _activeRequests >= _concurrentRequests )
					Monitor.Wait( _gate );
				_activeRequests++;
			}
			try
			{
				return call( Server );
			}
			catch( Exception ex ) when( ex is SocketException || ex is RemotingException || ex is IOException )
			{
				throw new LocalServiceUnavailableException( "The StateServer at " + ServerAddress.Url + " cannot be reached: " + ex.Message, ex );
			}
			finally
			{
				lock( _gate )
				{
					_activeRequests--;
					Monitor.Pulse( _gate );
				}
			}
		}

		/// <summary>
		/// The most server calls this process runs at once; zero or less means no limit.
		/// </summary>
		public static int ConcurrentRequests
		{
			get { return _concurrentRequests; }
			set
			{
				lock( _gate )
				{
					_concurrentRequests = value;
					Monitor.PulseAll( _gate );
				}
			}
		}
		#endregion

		#region Expiry events
		/// <summary>
		/// Raised for each expired object of an application registered for events. The object
		/// arrives locked; the disposition left in the arguments deletes it or keeps it locked.
		/// </summary>
		public static event ObjectExpiredEventHandler ObjectExpired;

		internal static void RegisterForEvents( uint appId )
		{
			Call( s =>
			{
				s.RegisterForEvents( appId, _eventOwner );
				return 0;
			} );
			lock( _serverLock )
			{
				if( _eventPoller == null )
				{
					_eventPoller = new Thread( PollEvents );
					_eventPoller.IsBackground = true;
					_eventPoller.Start( );
				}
			}
		}

		/// <summary>
		/// Fetches this process's expiry events four times a second.
		/// </summary>
		private static void PollEvents( )
		{
			while( true )
			{
				Thread.Sleep( 250 );
				ExpiryEvent[] events;
				try
				{
					events = Call( s => s.PollEvents( _eventOwner ) );
				}
				catch( StateServerException )
				{
					// Unreachable for now; try again on the next round.
					continue;
				}
				foreach( ExpiryEvent ev in events )
				{
					try
					{
						RaiseObjectExpired( ev );
					}
					catch( Exception )
					{
						// A failing handler or delete leaves the object locked; the next events still go out.
					}
				}
			}
		}

		private static void RaiseObjectExpired( ExpiryEvent ev )
		{
			DataAccessor da = new DataAccessor( new StateServerKey( ev.Key ), false );
			da._lockId = ev.LockId;
			da._isLocked = true;
			ObjectExpiredEventArgs args = new ObjectExpiredEventArgs( da, ( StateServerEventCode )ev.Reason );
			ObjectExpiredEventHandler handler = ObjectExpired;
			if( handler != null )
				handler( null, args );
			if( args.ObjectDisposition == ObjectDisposition.Delete )
				da.Delete( );
		}
		#endregion

		#region Queries
		public static QueryResult Query( string appName, IndexCollection indexCollection )
		{
			return ApplicationNamespace.GetNamespaceFor( appName ).Query( indexCollection );
		}

		public static QueryResult Query( uint appId, IndexCollection indexCollection )
		{
			return ApplicationNamespace.GetNamespaceFor( appId ).Query( indexCollection );
		}

		public static QueryResult Query( IndexCollection indexCollection )
		{
			return ApplicationNamespace.DefaultNamespace.Query( indexCollection );
		}

		public static QueryResult QueryAllObjects( IndexCollection indexCollection )
		{
			return ApplicationNamespace.GlobalNamespace.Query( indexCollection );
		}

		public static void ClearAllObjects( )
		{
			ApplicationNamespace.GlobalNamespace.Clear( );
		}
		#endregion

		#region Properties
		public StateServerKey Key
		{
			get { return _key; }
		}

		/// <summary>
		/// Every read of this accessor takes the lock.
		/// </summary>
		public bool LockWhenReading
		{
			get { return _lockWhenReading; }
			set { _lockWhenReading = value; }
		}

		public bool IsLocked
		{
			get { return _isLocked; }
		}

		/// <summary>
		/// Keeps deserialized objects in this process, so a read with ReadOptions.CachedObject of an
		/// object unchanged since returns the same instance instead of deserializing it.
		/// </summary>
		public bool AllowCaching
		{
			get { return _allowCaching; }
			set { _allowCaching = value; }
		}

		/// <summary>
		/// Size of the stored data in bytes; zero when the object is gone.
		/// </summary>
		public long ObjectSize
		{
			get
			{
				ReadMetadataResult r = ReadMetadata( ReadOptions.IndicateRepairMode );
				return r.Metadata == null ? 0 : r.Metadata.ObjectSize;
			}
		}
		#endregion

		#region Data operations
		/// <summary>
		/// Stores the object in BinaryFormatter form. An existing object gives StateServerException
		/// with StatusCode ObjectAlreadyExists.
		/// </summary>
		public void Create( CreateInfo createInfo, object obj, bool lockAfterCreate )
		{
			MemoryStream ms = new MemoryStream( );
			new BinaryFormatter( ).Serialize( ms, obj );
			CreateCore( createInfo, _allowCaching ? obj : null, ms.ToArray( ), lockAfterCreate );
		}

		public void Create( int timeoutMinutes, byte[] bytes, int offset, int count, bool createLocked )
		{
			CreateCore( new CreateInfo( timeoutMinutes ), null, Slice( bytes, offset, count ), createLocked );
		}

		/// <summary>
		/// Stores data as a new object; a non-null cachedObject is kept as its deserialized copy.
		/// </summary>
		protected void CreateCore( CreateInfo createInfo, object cachedObject, byte[] data, bool createLocked )
		{
			StoredObject o = createInfo.ToStoredObject( _key, data );
			string lockId = createLocked ? _lockId : null;
			long version = 0;
			DataStatus status = Call( s => s.Create( o, lockId, out version ) );
			if( status == DataStatus.AlreadyExists )
				throw new StateServerException( StateServerResult.ObjectAlreadyExists, "An object with key " + _key + " already exists." );
			_isLocked = createLocked;
			SetCached( cachedObject, version );
		}

		/// <summary>
		/// The object's data, or ObjectNotFoundException / ObjectLockedException.
		/// </summary>
		public virtual byte[] Read( )
		{
			ReadResult rr = Read( ReadOptions.RetrieveObject );
			Check( rr.Status );
			return rr.Bytes;
		}

		/// <summary>
		/// NotFound and Locked come back in Status. With CachedObjectValidityCheck, a deserialized
		/// copy kept for the unchanged object comes back in CachedObject.
		/// </summary>
		public virtual ReadResult Read( ReadOptions options )
		{
			StoredObject o;
			StateServerResult status = ReadCore( options, out o );
			if( status != StateServerResult.Success )
				return new ReadResult( status, null, null );
			object cached = ( options & ReadOptions.CachedObjectValidityCheck ) != 0 ? GetCached( o.Version ) : null;
			return new ReadResult( status, o.Data, cached );
		}

		/// <summary>
		/// The deserialized object, or null when Status is not Success.
		/// </summary>
		public object ReadObject( ReadOptions options, out ReadResult result )
		{
			StoredObject o;
			StateServerResult status = ReadCore( options, out o );
			result = new ReadResult( status, status == StateServerResult.Success ? o.Data : null, null );
			if( status != StateServerResult.Success )
				return null;
			bool useCache = ( options & ReadOptions.CachedObject ) != 0 && _allowCaching;
			object obj = useCache ? GetCached( o.Version ) : null;
			if( obj == null )
			{
				obj = new BinaryFormatter( ).Deserialize( new MemoryStream( o.Data ) );
				if( useCache )
					SetCached( obj, o.Version );
			}
			return obj;
		}

		/// <summary>
		/// With ReturnNonNullIfLocked, an object locked by someone else gives Status Locked with its metadata.
		/// </summary>
		public ReadMetadataResult ReadMetadata( ReadOptions options )
		{
			StoredObject o;
			StateServerResult status = ReadCore( options, out o );
			bool filled = status == StateServerResult.Success
				|| ( status == StateServerResult.Locked && ( options & ReadOptions.ReturnNonNullIfLocked ) != 0 );
			return new ReadMetadataResult( status, filled ? new ObjectMetadata( o ) : null );
		}

		/// <summary>
		/// One read: AcquireLock, Writable and LockWhenReading take the lock; IndicateRepairMode
		/// only looks, ignoring locks and leaving the timeout alone.
		/// </summary>
		protected StateServerResult ReadCore( ReadOptions options, out StoredObject stored )
		{
			bool peek = ( options & ReadOptions.IndicateRepairMode ) != 0;
			bool takeLock = _lockWhenReading || ( options & ( ReadOptions.AcquireLock | ReadOptions.Writable ) ) != 0;
			bool abort = ( options & ReadOptions.AbortTimedOutLocks ) != 0;
			StoredObject o = null;
			DataStatus status = Call( s => s.Read( _key.AppId, _key.ToByteArray( ), _lockId, takeLock, abort, peek, out o ) );
			if( status == DataStatus.Success && takeLock && !peek )
				_isLocked = true;
			stored = o;
			return ( StateServerResult )status;
		}

		/// <summary>
		/// Fails when another holder has the lock; bytes may be longer than offset + count.
		/// </summary>
		public void Update( object obj, byte[] bytes, int offset, int count, bool unlock )
		{
			UpdateCore( _allowCaching ? obj : null, Slice( bytes, offset, count ), null, unlock );
		}

		public void Update( byte[] bytes, int offset, int count, bool unlock )
		{
			UpdateCore( null, Slice( bytes, offset, count ), null, unlock );
		}

		/// <summary>
		/// Writes back timeout, absolute flag, priority and replication; fails when another holder has the lock.
		/// </summary>
		public void UpdateMetadata( ObjectMetadata metadata, bool unlock )
		{
			if( metadata == null )
				throw new ArgumentNullException( "metadata" );
			UpdateCore( null, null, metadata.ToSettings( ), unlock );
		}

		/// <summary>
		/// Replaces the data (when not null) and the settings (when not null) of the object, unless
		/// another holder has it locked.
		/// </summary>
		protected void UpdateCore( object cachedObject, byte[] data, StoredObject settings, bool unlock )
		{
			long version = 0;
			Check( ( StateServerResult )Call( s => s.Update( _key.AppId, _key.ToByteArray( ), _lockId, data, settings, unlock, out version ) ) );
			if( unlock )
				_isLocked = false;
			SetCached( cachedObject, version );
		}

		/// <summary>
		/// Removes an object that is unlocked or locked by this accessor.
		/// </summary>
		public void Delete( )
		{
			Check( ( StateServerResult )Call( s => s.Delete( _key.AppId, _key.ToByteArray( ), _lockId ) ) );
			_isLocked = false;
			SetCached( null, 0 );
		}

		/// <summary>
		/// Takes the lock, or renews it when this accessor holds it. Returns Success, Locked or
		/// NotFound; with throwOnError, the last two throw.
		/// </summary>
		public virtual StateServerResult AcquireOrUpdateLock( bool throwOnError )
		{
			StateServerResult status = ( StateServerResult )Call( s => s.AcquireLock( _key.AppId, _key.ToByteArray( ), _lockId ) );
			if( status == StateServerResult.Success )
				_isLocked = true;
			else if( throwOnError )
				Check( status );
			return status;
		}

		/// <summary>
		/// ObjectLockedException when the lock is no longer this accessor's, ObjectNotFoundException
		/// when the object is gone; either way IsLocked is cleared.
		/// </summary>
		public void ReleaseLock( )
		{
			StateServerResult status = ( StateServerResult )Call( s => s.ReleaseLock( _key.AppId, _key.ToByteArray( ), _lockId ) );
			_isLocked = false;
			Check( status );
		}

		/// <summary>
		/// Lets go of a lock this accessor still holds.
		/// </summary>
		public virtual void Dispose( )
		{
			if( _isLocked )
			{
				try
				{
					ReleaseLock( );
				}
				catch( StateServerException )
				{
					// Gone, taken over or unreachable: nothing is left to release.
				}
			}
		}
		#endregion

		#region Helpers
		protected static byte[] Slice( byte[] bytes, int offset, int count )
		{
			if( bytes == null )
				throw new ArgumentNullException( "bytes" );
			byte[] data = new byte[ count ];
			Buffer.BlockCopy( bytes, offset, data, 0, count );
			return data;
		}

		private void Check( StateServerResult status )
		{
			switch( status )
			{
				case StateServerResult.Success:
					return;
				case StateServerResult.NotFound:
					throw new ObjectNotFoundException( "No object with key " + _key + " is stored." );
				case StateServerResult.Locked:
					throw new ObjectLockedException( "The object with key " + _key + " is not locked by this accessor." );
				default:
					throw new StateServerException( status, "The server answered " + status + " for key " + _key + "." );
			}
		}

		private string CacheId
		{
			get { return ObjectKey.Identify( _key.AppId, _key.ToByteArray( ) ); }
		}

		/// <summary>
		/// The deserialized copy kept for this version of the object, or null.
		/// </summary>
		private object GetCached( long version )
		{
			lock( _cache )
			{
				KeyValuePair<long, WeakReference> entry;
				if( _cache.TryGetValue( CacheId, out entry ) && entry.Key == version )
					return entry.Value.Target;
				return null;
			}
		}

		private void SetCached( object obj, long version )
		{
			lock( _cache )
			{
				if( obj == null )
					_cache.Remove( CacheId );
				else
					_cache[ CacheId ] = new KeyValuePair<long, WeakReference>( version, new WeakReference( obj ) );
			}
		}
		#endregion
	}
}
