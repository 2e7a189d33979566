/*
 * An IUnknown-only COM interface through which Wrap hands the ComDataAccessor to the
 * DisposeOnReleaseWrapper as its call delegate.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace Sydavan.ComInterop
{
    [Guid("90e2f02c-b2b5-4922-b8a6-c66eec1fbb8a"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     ComVisible(true)
    ]
    public interface IDelegatingClient
    {
        void SetDelegate(IDataAccessor dataAccessor);
    }
}
