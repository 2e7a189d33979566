/*
 * Exceptions for failed server calls. The base type carries a StateServerResult status, and each
 * subclass either fixes that status for one kind of failure or passes one through. The status
 * survives serialization: GetObjectData writes it as an integer under "StatusCode", and the
 * protected constructor reads it back. Subclasses therefore only chain their serialization
 * constructors to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Sydavan.Client
{
	/// <summary>
	/// A server call failed; StatusCode tells why.
	/// </summary>
	[Serializable]
	public class StateServerException : ApplicationException
	{
		private readonly StateServerResult _statusCode;

		public StateServerException( StateServerResult statusCode, string message ) : this( statusCode, message, null )
		{}

		public StateServerException( StateServerResult statusCode, string message, Exception inner ) : base( message, inner )
		{
			_statusCode = statusCode;
		}

		protected StateServerException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
			// Cast back from the integer that GetObjectData wrote. GetInt32 throws when the entry
			// is missing, and a number outside the enum still casts without error.
			_statusCode = ( StateServerResult )info.GetInt32( "StatusCode" );
		}

		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			// Stored as an int so that the deserializing constructor can read it back with
			// GetInt32.
			info.AddValue( "StatusCode", ( int )_statusCode );
		}

		public StateServerResult StatusCode
		{
			get { return _statusCode; }
		}
	}

	[Serializable]
	public class ObjectNotFoundException : StateServerException
	{
		/// <summary>
		/// NotFound has the same value as ObjectNotFound, so a check against either one matches.
		/// </summary>
		public ObjectNotFoundException( string message ) : base( StateServerResult.NotFound, message )
		{}

		protected ObjectNotFoundException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{}
	}

	[Serializable]
	public class ObjectLockedException : StateServerException
	{
		public ObjectLockedException( string message ) : base( StateServerResult.Locked, message )
		{}

		protected ObjectLockedException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{}
	}

	/// <summary>
	/// The server refuses a licensed feature.
	/// </summary>
	[Serializable]
	public class NotLicensedException : StateServerException
	{
		/// <summary>
		/// Unlike its siblings, this type takes the status as an argument instead of fixing it.
		/// </summary>
		public NotLicensedException( StateServerResult statusCode, string message ) : base( statusCode, message )
		{}

		protected NotLicensedException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{}
	}

	/// <summary>
	/// The server at the address SYDAVAN_SERVER names cannot be reached.
	/// </summary>
	[Serializable]
	public class LocalServiceUnavailableException : StateServerException
	{
		/// <summary>
		/// The inner exception keeps the underlying connection failure.
		/// </summary>
		public LocalServiceUnavailableException( string message, Exception inner ) : base( StateServerResult.ServiceUnavailable, message, inner )
		{}

		protected LocalServiceUnavailableException( SerializationInfo info, StreamingContext context ) : base( info, context )
		{}
	}
}
