/*
 * An IUnknown-only COM interface carrying a single Dispose call, which ComDataAccessor implements
 * alongside IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace Sydavan.ComInterop
{
    [Guid("bbb1b707-d137-4831-909e-4d0f2f7c9dc3"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     ComVisible(true)
    ]
    public interface IDisposeOnRelease
    {
        void Dispose();
    }
}
