/*
 * A COM-visible status and data pair returned by ReadWithOptions, which ComReadResult fills from a
 * ReadResult.
 */
using System;
using System.Runtime.InteropServices;
using Sydavan.Client;

namespace Sydavan.ComInterop
{
    [Guid("55979ece-5254-4d6a-bf2b-5fcd75d94a32"),
     ComVisible(true)
    ]
    public interface IReadResult
    {
        StateServerResult Status { get; }
        byte[] Bytes { get; }
    }
}
