using System;

namespace Sydavan
{
	namespace Client
	{
		/// <summary>
		/// Cached object priority.
		/// </summary>
		public enum CachedObjectPriority
		{
			/// <summary>
			/// The implicit values are 0 and 1, so reordering these members changes what each value
			/// means.
			/// </summary>
			Normal,                    //!< Object can be removed when cache fills up.       	
			NotRemovable,              //!< Object can not be removed when cache fills up.   
			Low = 2                    //!< Object is removed before others when cache fills up.
		}
	}
}
