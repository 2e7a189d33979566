/*
 * A dual COM interface exposed both by ComDataAccessor and by the wrapper the factory returns, so
 * client calls reach the accessor through that wrapper.
 */
using System;
using System.Runtime.InteropServices;
using Sydavan.Client;

namespace Sydavan.ComInterop
{
    [Guid("a2297569-63e3-45a1-94a6-7c7124a80bcb"),
     InterfaceType(ComInterfaceType.InterfaceIsDual),
     ComVisible(true)
    ]
    public interface IDataAccessor
    {
        /// <summary>
        /// DispId 0 marks the COM default member, so late-bound clients that read the object's
        /// value get DisplayableKey.
        /// </summary>
        [DispId(0)]
        string DisplayableKey { get; }

        [DispId(0x6001FFFF)]
        void Create(int timeoutMinutes, [In] ref byte[] bytes, int offset, int count, bool createLocked);

        byte[] Read();
        
        IReadResult ReadWithOptions(ReadOptions options);

        [DispId(0x6001FFFE)]
        void Update([In] ref byte[] bytes, int offset, int count, bool unlock);

        void Delete();

        bool LockWhenReading { get; set; }
        bool IsLocked { get; }
        StateServerResult AcquireOrUpdateLock(bool throwOnError);
        void ReleaseLock();
    }
}
