namespace Sydavan.Client
{
	/// <summary>
	/// The accessor of one ASP.NET session, made per request by StateModule. It has the key of
	/// DataAccessor(sessionId), so COM callers reach the same session. The dictionary given to
	/// Create and Update is kept in this process and comes back from a read with
	/// CachedObjectValidityCheck while the stored session is unchanged.
	/// </summary>
	public class SessionAccessor : DataAccessor
	{
		public SessionAccessor( string sessionId, bool lockWhenReading )
			: base( StateServerKey.ForSession( sessionId ), lockWhenReading )
		{
			AllowCaching = true;
		}

		/// <summary>
		/// A session that another request created first gives StateServerException with
		/// CollisionWhileObjectPending; the caller then writes it as an update.
		/// </summary>
		public void Create( CreateInfo createInfo, object cachedObject, byte[] bytes, int offset, int count, bool createLocked )
		{
			try
			{
				CreateCore( createInfo, cachedObject, Slice( bytes, offset, count ), createLocked );
			}
			catch( StateServerException ex ) when( ex.StatusCode == StateServerResult.ObjectAlreadyExists )
			{
				throw new StateServerException( StateServerResult.CollisionWhileObjectPending, ex.Message, ex );
			}
		}
	}
}
