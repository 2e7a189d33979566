using System;
using System.Text;
using System.Security.Cryptography;

namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// The <see cref="StringKeyDataAccessor"/> class provides access to 
		/// cached objects using a string-type rendezvous key.
		/// </summary>
		/// <remarks>
		/// The <see cref="StringKeyDataAccessor"/> is a "curtain" object
		/// that transforms the string key provided by the
		/// user into an internal integer-type key.
		/// </remarks>
		class StringKeyDataAccessor : DataAccessor
		{
			/// <summary>
			/// Construct a new <see cref="StringKeyDataAccessor"/> object
			/// for the application that owns the StateServer.
			/// </summary>
			/// <param name="key">
			/// The rendezvous key.
			/// </param>
			/// <param name="lockWhenReading">
			/// If <c>true</c>, acquire a lock on the object when reading it.
			/// </param>
			internal StringKeyDataAccessor( string key, bool lockWhenReading )
				: base( GenerateKey( key ), lockWhenReading )
			{}


			/// <summary>
			/// Construct a new <see cref="StringKeyDataAccessor"/> object
			/// for an application other than the one that owns the StateServer.
			/// </summary>
			/// <param name="key">
			/// The rendezvous key.
			/// </param>
			/// <param name="appId">
			/// The id of the application that created the cached object.
			/// </param>
			/// <param name="lockWhenReading">
			/// If <c>true</c>, acquire a lock on the object when reading it.
			/// </param>
			internal StringKeyDataAccessor( string key, uint appId, bool lockWhenReading )
				: base( GenerateKey( key, appId ), lockWhenReading )
			{}


			/// <summary>
			/// Generate a key for the current application.
			/// </summary>
			/// <param name="key">
			/// The string value the user provided.
			/// </param>
			/// <returns>
			/// A <see cref="StateServerKey"/> object.
			/// </returns>
			static StateServerKey GenerateKey( string key )
			{
				// Both overloads must hash the same way, or one key would refer to two different
				// objects depending on the overload used.
				byte[] hash = HashString( key );
				return new StateServerKey( key, hash, StateServerKey.DefaultAppId );
			}


			/// <summary>
			/// Generate a key for a specific application.
			/// </summary>
            /// <param name="key">
			/// The string value the user provided.
			/// </param>
			/// <param name="appId">
			/// The appId of the application that created the object.
			/// </param>
			/// <returns>
			/// A <see cref="StateServerKey"/> object.
			/// </returns>
			internal static StateServerKey GenerateKey( string key, uint appId )
			{
				byte[] hash = HashString( key );
				return new StateServerKey( key, hash, appId );
			}


			/// <summary>
			/// Hash the string key for internal use.
			/// </summary>
			/// <remarks>
			/// By hashing the string key, we distribute
			/// keys evenly throughout the integer keyspace.
			/// </remarks>
			/// <param name="key">
			/// The key to convert.
			/// </param>
			/// <returns>
			/// 16 byte array containing the hash of the string
			/// key.
			/// </returns>
			/// <exception cref="ArgumentNullException">
			/// <paramref name="key"/> is <c>null</c>.
			/// </exception>
			private static byte[] HashString( string key )
			{
				// An explicit check gives callers an ArgumentNullException naming "key" instead of
				// a failure inside GetBytes.
				if( key == null )
				{
					throw new ArgumentNullException( "key" );
				}
				// Encoding.Unicode is UTF-16 little-endian, so the same text always yields the
				// same bytes on every client. Changing the encoding would make existing cached
				// objects unreachable, because their hashes would no longer match.
				byte[] data = Encoding.Unicode.GetBytes( key );
				using( MD5 md5 = new MD5CryptoServiceProvider() )
				{
					// MD5 always returns 16 bytes, whatever the key length, so an empty string still
					// produces a full 16-byte hash. Distinct strings could in principle share a hash,
					// but the original text is passed to the key alongside it.
					return md5.ComputeHash( data );
				}
			}
		}
	}
}
