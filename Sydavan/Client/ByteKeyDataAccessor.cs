using System.Security.Cryptography;

namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// The <see cref="ByteKeyDataAccessor"/> class provides access to 
		/// cached objects using a byte array rendezvous key.
		/// </summary>
		/// <remarks>
		/// The <see cref="ByteKeyDataAccessor"/> is a "curtain" object
		/// that transforms the byte array key provided by the
		/// user into a <see cref="StateServerKey"/>.
		/// </remarks>
		class ByteKeyDataAccessor : DataAccessor
		{
			/// <summary>
			/// Construct a new <see cref="ByteKeyDataAccessor"/> object
			/// for the application that owns the StateServer.
			/// </summary>
			/// <param name="key">
			/// The rendezvous key.
			/// </param>
			/// <param name="lockWhenReading">
			/// If <c>true</c>, acquire a lock on the object when reading it.
			/// </param>
			internal ByteKeyDataAccessor( byte[] key, bool lockWhenReading )
				: base( new StateServerKey( key, null ), lockWhenReading )
			{}


			/// <summary>
			/// Construct a new <see cref="ByteKeyDataAccessor"/> object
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
			internal ByteKeyDataAccessor( byte[] key, uint appId, bool lockWhenReading )
				: base( new StateServerKey( appId, key, null ), lockWhenReading )
			{}
		}
	}
}
