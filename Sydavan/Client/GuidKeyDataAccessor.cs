using System;
using System.Security.Cryptography;

namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// The <see cref="GuidKeyDataAccessor"/> class provides access to 
		/// cached objects using a Guid-type rendezvous key.
		/// </summary>
		/// <remarks>
		/// The <see cref="GuidKeyDataAccessor"/> is a "curtain" object
		/// that transforms the Guid key provided by the
		/// user into a <see cref="StateServerKey"/>.
		/// </remarks>
		class GuidKeyDataAccessor : DataAccessor
		{
			/// <summary>
			/// Construct a new <see cref="GuidKeyDataAccessor"/> object.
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
			internal GuidKeyDataAccessor( Guid key, uint appId, bool lockWhenReading )
				: base( new StateServerKey( appId, key.ToByteArray(), key.ToString() ),
						lockWhenReading )
			{}
		}
	}
}
