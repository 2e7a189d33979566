using System;

namespace Sydavan.Client
{
	/// <summary>
	/// Options for a read. Distinct bits: COM callers pass them as a number.
	/// </summary>
	[Flags]
	public enum ReadOptions
	{
		/// <summary>Return the object's data.</summary>
		RetrieveObject = 0x1,
		/// <summary>A locked object gives a result with Status Locked.</summary>
		ReturnNonNullIfLocked = 0x2,
		/// <summary>Lock the object while reading it.</summary>
		AcquireLock = 0x4,
		/// <summary>Return the client's deserialized copy when the stored object has not changed since.</summary>
		CachedObject = 0x8,
		/// <summary>Break a lock older than CachedDataAccessor.LockTimeout.</summary>
		AbortTimedOutLocks = 0x10,
		/// <summary>Fill ReadResult.IsCachedObjectValid and CachedObject.</summary>
		CachedObjectValidityCheck = 0x20,
		/// <summary>Passed by session reads; it asks nothing more of this client.</summary>
		ReloadExpiredSessions = 0x40,
		/// <summary>Read a session for writing: takes its lock, as AcquireLock does.</summary>
		Writable = 0x80,
		/// <summary>Look without disturbing: no lock and no restart of a sliding timeout.</summary>
		IndicateRepairMode = 0x100
	}

	/// <summary>
	/// Outcome of a server call; the first four keep the order of the server's status codes.
	/// </summary>
	public enum StateServerResult
	{
		Success = 0,
		NotFound = 1,
		Locked = 2,
		ObjectAlreadyExists = 3,
		CollisionWhileObjectPending = 4,
		/// <summary>The server cannot be reached.</summary>
		ServiceUnavailable = 5,
		ObjectNotFound = NotFound
	}

	public class ReadResult
	{
		private readonly StateServerResult _status;
		private readonly byte[] _bytes;
		private readonly object _cachedObject;

		internal ReadResult( StateServerResult status, byte[] bytes, object cachedObject )
		{
			_status = status;
			_bytes = bytes;
			_cachedObject = cachedObject;
		}

		public StateServerResult Status
		{
			get { return _status; }
		}

		public byte[] Bytes
		{
			get { return _bytes; }
		}

		/// <summary>
		/// Size of the stored data; zero when nothing was read.
		/// </summary>
		public int ByteStreamSize
		{
			get { return _bytes == null ? 0 : _bytes.Length; }
		}

		public bool IsCachedObjectValid
		{
			get { return _cachedObject != null; }
		}

		public object CachedObject
		{
			get { return _cachedObject; }
		}
	}

	public class ReadMetadataResult
	{
		private readonly StateServerResult _status;
		private readonly ObjectMetadata _metadata;

		internal ReadMetadataResult( StateServerResult status, ObjectMetadata metadata )
		{
			_status = status;
			_metadata = metadata;
		}

		public StateServerResult Status
		{
			get { return _status; }
		}

		public ObjectMetadata Metadata
		{
			get { return _metadata; }
		}
	}
}
