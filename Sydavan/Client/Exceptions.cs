using System;
using System.Runtime.Serialization;

namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// The <see cref="CachedDataAccessorException">CachedDataAccessorException</see>
		/// class is the parent class of all exceptions thrown by
		/// <see cref="CachedDataAccessor">CachedDataAccessor</see> objects.
		/// </summary>
		[Serializable()]
		public class CachedDataAccessorException : ApplicationException
		{
			/// <summary>
			/// Create a new <see cref="CachedDataAccessorException"/> object.
			/// </summary>
			public CachedDataAccessorException()
			{}


			/// <summary>
			/// Create a new <see cref="CachedDataAccessorException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CachedDataAccessorException( string message ) : base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CachedDataAccessorException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CachedDataAccessorException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CachedDataAccessorException( SerializationInfo info,
												   StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="CachedObjectLockedException">CachedObjectLockedException</see>
		/// class represents exceptions thrown when a retrieving a cached
		/// object that is locked.
		/// </summary>
		[Serializable()]
		public class CachedObjectLockedException : CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="CachedObjectLockedException"/> object.
			/// </summary>
			public CachedObjectLockedException()
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectLockedException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CachedObjectLockedException( string message ) : base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectLockedException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CachedObjectLockedException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CachedObjectLockedException( SerializationInfo info,
												   StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="CachedObjectNotLockedException">CachedObjectNotLockedException</see>
		/// class represents exceptions thrown when saving a cached
		/// object that is not locked.
		/// </summary>
		[Serializable()]
		public class CachedObjectNotLockedException : CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="CachedObjectNotLockedException"/> object.
			/// </summary>
			public CachedObjectNotLockedException()
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectNotLockedException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CachedObjectNotLockedException( string message ) : base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectNotLockedException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CachedObjectNotLockedException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CachedObjectNotLockedException( SerializationInfo info,
												      StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="CachedObjectNotFoundException">CachedObjectNotFoundException</see>
		/// class represents exceptions thrown when a cached object is not found.
		/// </summary>
		[Serializable()]
		public class CachedObjectNotFoundException : CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="CachedObjectNotFoundException"/> object.
			/// </summary>
			public CachedObjectNotFoundException()
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectNotFoundException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CachedObjectNotFoundException( string message ) : base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectNotFoundException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CachedObjectNotFoundException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CachedObjectNotFoundException( SerializationInfo info,
												    StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="CachedObjectAlreadyExistsException">CachedObjectAlreadyExistsException</see>
		/// class represents exceptions thrown when a cached object
		/// already exists.
		/// </summary>
		[Serializable()]
		public class CachedObjectAlreadyExistsException: CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="CachedObjectAlreadyExistsException"/> object.
			/// </summary>
			public CachedObjectAlreadyExistsException()
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectAlreadyExistsException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CachedObjectAlreadyExistsException( string message ) : base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CachedObjectAlreadyExistsException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CachedObjectAlreadyExistsException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CachedObjectAlreadyExistsException( SerializationInfo info,
														  StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="CacheAccessNotLicensedException">CacheAccessNotLicensedException</see>
		/// class represents exceptions thrown when a license has not
		/// been purchased to access the cache.
		/// </summary>
		[Serializable()]
		public class CacheAccessNotLicensedException: CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="CacheAccessNotLicensedException"/> object.
			/// </summary>
			public CacheAccessNotLicensedException()
			{}


			/// <summary>
			/// Create a new <see cref="CacheAccessNotLicensedException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public CacheAccessNotLicensedException( string message )
				: base( message )
			{}


			/// <summary>
			/// Create a new <see cref="CacheAccessNotLicensedException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public CacheAccessNotLicensedException( string message, Exception inner )
				: base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected CacheAccessNotLicensedException( SerializationInfo info,
													   StreamingContext context ) :
				base( info, context )
			{}
		}


		/// <summary>
		/// The <see cref="StateServerUnavailableException">StateServerUnavailableException</see>
		/// class represents exceptions thrown when the StateServer cannot
		/// be contacted.
		/// </summary>
		[Serializable()]
		public class StateServerUnavailableException : CachedDataAccessorException
		{
			/// <summary>
			/// Create a new <see cref="StateServerUnavailableException"/> object.
			/// </summary>
			public StateServerUnavailableException()
			{}


			/// <summary>
			/// Create a new <see cref="StateServerUnavailableException"/> object
			/// with the given message.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			public StateServerUnavailableException( string message ) :
				base( message )
			{}


			/// <summary>
			/// Create a new <see cref="StateServerUnavailableException"/> object.
			/// </summary>
			/// <param name="message">
			/// Message describing the cause of the exception.
			/// </param>
			/// <param name="inner">
			/// The exception that caused this exception.
			/// </param>
			public StateServerUnavailableException( string message, Exception inner ) :
				base( message,inner )
			{}


			/// <summary>
			/// Constructor needed for serialization
			/// when exception propagates from a remoting server
			/// to the client.
			/// </summary>
			/// <param name="info">
			/// Serialization information.
			/// </param>
			/// <param name="context">
			/// Streaming context.
			/// </param>
			protected StateServerUnavailableException( SerializationInfo info,
													   StreamingContext context ) :
				base( info, context )
			{}
		}
	}
}
