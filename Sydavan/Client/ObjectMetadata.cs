using System;
using System.Collections.Generic;
using Sydavan.StateServer;

namespace Sydavan.Client
{
	/// <summary>
	/// How readily the server may evict an object when memory runs low.
	/// </summary>
	public enum ObjectPreemptionPriority
	{
		Low = 0,
		Normal = 1,
		Standard = Normal,
		High = 2
	}

	public enum BackingStoreAsyncPolicy
	{
		None = 0,
		RefreshAhead = 1,
		WriteBehind = 2
	}

	/// <summary>
	/// The settings an object is created with.
	/// </summary>
	public class CreateInfo
	{
		public const int MaxDependencies = 4;

		private TimeSpan _timeout;
		private bool _isAbsoluteTimeout;
		private ObjectPreemptionPriority _priority;
		private StateServerKey[] _dependencies;
		private bool _allowReplication;
		private bool _isAbsoluteTimeoutOnRead;

		/// <summary>
		/// A sliding timeout in minutes; <see cref="DataAccessor.InfiniteTimeout"/> never expires.
		/// </summary>
		public CreateInfo( int timeoutMinutes )
			: this( timeoutMinutes == DataAccessor.InfiniteTimeout ? TimeSpan.Zero : TimeSpan.FromMinutes( timeoutMinutes )
				, false, ObjectPreemptionPriority.Normal, null, true )
		{}

		/// <summary>
		/// A zero timeout never expires.
		/// </summary>
		public CreateInfo( TimeSpan timeout, bool isAbsoluteTimeout, ObjectPreemptionPriority priority
			, StateServerKey[] dependencies, bool allowReplication )
		{
			_timeout = timeout;
			_isAbsoluteTimeout = isAbsoluteTimeout;
			_priority = priority;
			_dependencies = dependencies ?? new StateServerKey[0];
			_allowReplication = allowReplication;
		}

		public ObjectPreemptionPriority PreemptionPriority
		{
			get { return _priority; }
			set { _priority = value; }
		}

		/// <summary>
		/// With an absolute timeout, a read restarts it as well.
		/// </summary>
		public bool IsAbsoluteTimeoutOnRead
		{
			get { return _isAbsoluteTimeoutOnRead; }
			set { _isAbsoluteTimeoutOnRead = value; }
		}

		internal StoredObject ToStoredObject( StateServerKey key, byte[] data )
		{
			StoredObject o = new StoredObject( key.AppId, key.ToByteArray( ), key.GetKeyString( ), key.IsSessionKey );
			o.Data = data;
			o.TimeoutSeconds = ToSeconds( _timeout );
			o.IsAbsoluteTimeout = _isAbsoluteTimeout;
			o.IsAbsoluteTimeoutOnRead = _isAbsoluteTimeoutOnRead;
			o.Priority = ( int )_priority;
			o.AllowReplication = _allowReplication;
			o.Parents = Array.ConvertAll( _dependencies, d => d.ToObjectKey( ) );
			return o;
		}

		/// <summary>
		/// Whole seconds, rounded up; zero or less means no timeout.
		/// </summary>
		internal static int ToSeconds( TimeSpan timeout )
		{
			return timeout <= TimeSpan.Zero ? 0 : ( int )Math.Ceiling( timeout.TotalSeconds );
		}
	}

	/// <summary>
	/// An object's size and settings. Timeout, absolute flag, priority and replication can be changed
	/// and written back with UpdateMetadata.
	/// </summary>
	public class ObjectMetadata
	{
		private readonly long _objectSize;
		private readonly ParentKeys _parents;

		internal ObjectMetadata( StoredObject o )
		{
			_objectSize = o.Data.Length;
			TimeoutTimeSpan = TimeSpan.FromSeconds( o.TimeoutSeconds );
			IsAbsoluteTimeout = o.IsAbsoluteTimeout;
			PreemptionPriority = ( ObjectPreemptionPriority )o.Priority;
			IsReplicationAllowed = o.AllowReplication;
			_parents = new ParentKeys( Array.ConvertAll( o.Parents, p => new StateServerKey( p ) ) );
		}

		public long ObjectSize
		{
			get { return _objectSize; }
		}

		/// <summary>
		/// Zero means the object never times out.
		/// </summary>
		public TimeSpan TimeoutTimeSpan { get; set; }

		public bool IsAbsoluteTimeout { get; set; }

		public ObjectPreemptionPriority PreemptionPriority { get; set; }

		public bool IsReplicationAllowed { get; set; }

		/// <summary>
		/// The server keeps no backing store.
		/// </summary>
		public BackingStoreAsyncPolicy BackingStoreMode
		{
			get { return BackingStoreAsyncPolicy.None; }
		}

		public TimeSpan BackingStoreInterval
		{
			get { return TimeSpan.Zero; }
		}

		/// <summary>
		/// The keys of the objects this one depends on.
		/// </summary>
		public ParentKeys Parents
		{
			get { return _parents; }
		}

		internal StoredObject ToSettings( )
		{
			StoredObject o = new StoredObject( 0, new byte[0], null, false );
			o.TimeoutSeconds = CreateInfo.ToSeconds( TimeoutTimeSpan );
			o.IsAbsoluteTimeout = IsAbsoluteTimeout;
			o.Priority = ( int )PreemptionPriority;
			o.AllowReplication = IsReplicationAllowed;
			return o;
		}
	}

	public class ParentKeys
	{
		private readonly StateServerKey[] _keys;

		internal ParentKeys( StateServerKey[] keys )
		{
			_keys = keys;
		}

		public int Count
		{
			get { return _keys.Length; }
		}

		public StateServerKey this[ int index ]
		{
			get { return _keys[ index ]; }
		}
	}
}
