namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// An enumeration of "disposition requests" that can be made
		/// in the <see cref="CachedObjExpiredEventHandler">CachedObjExpiredEventHandler</see>
		/// event handler.
		/// </summary>
		public enum CachedObjectDisposition
		{
			/// <summary>
			/// Save the object again for another
			/// notification interval.
			/// </summary>
			Save = 0,
			/// <summary>
			/// Remove the object.
			/// </summary>
			Remove = 1
		}


		/// <summary>
		/// The codes that can be delivered to the
		/// <see cref="CachedObjExpiredEventHandler">CachedObjExpiredEventHandler</see>
		/// event handler.
		/// </summary>
		public enum CachedObjectEventCode
		{
			/// <summary>
			/// The StateServer is running low on memory.
			/// </summary>
			LowMemory = 0,
			/// <summary>
			/// A time interval expired.
			/// </summary>
			ObjectTimeout = 1,
			/// <summary>
			/// A dependency occurred.
			/// </summary>
			Dependency = 2
		}


		/// <summary>
		/// The <see cref="CachedObjExpiredEventHandler"/> delegate is the
		/// prototype for the event that is called when registered objects that
		/// have timed out are moved or removed.
		/// </summary>
		public delegate void CachedObjExpiredEventHandler( object sender,
														   CachedObjExpiredEventArgs eventArgs );
	}
}
