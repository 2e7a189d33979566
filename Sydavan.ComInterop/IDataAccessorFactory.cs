using System.Runtime.InteropServices;

namespace Sydavan.ComInterop
{
    /// <summary>Defines the interfaces of the data accessor factory.</summary>
    /// <remarks>
    /// The DataAccessorFactry class is instantiated publicly by a client; it is a
    /// factory for classes implementing an IDataAccessor interface.  The client
    /// passes in parameter for identifying a state item, when creating a data
    /// accessor to that item.  The returned data accessor (a wrapper to the
    /// native sydavan data accessor) exposes methods typical to a traditional
    /// anonymous SOA.
    /// </remarks>
    [Guid("36c3f9a3-b6e4-472c-9339-9052a84983ab"), ComVisible(true)]
    public interface IDataAccessorFactory
    {
        /// <summary>
        /// Passes straight through to DataAccessor.ConcurrentRequests, which is static, so a
        /// setting made through one factory applies to every factory.
        /// </summary>
        int ConcurrentRequests { get; set; }
        int InfiniteTimeout { get; }
        /// <summary>
        /// The application id types are uint inside the store and are cast to int here for COM.
        /// </summary>
        int DefaultAppId { get; }
        int AppNameToId(string appName);
        IDataAccessor GetDataAccessorForSessionID(string sessionId);
        IDataAccessor GetDataAccessorForGuid(System.Guid uniqueIdentifier);
        IDataAccessor GetDataAccessor(int appId, [In] ref byte[] key, string viewableKey );
        /// <summary>
        /// Variant form for clients whose keys arrive as arrays of any element type.
        /// </summary>
        IDataAccessor GetDataAccessorForVariantKey(int appId, object key, string viewableKey);
    }
}
