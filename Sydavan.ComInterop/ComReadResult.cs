/*
 * Adapts a ReadResult to the COM-visible IReadResult by passing its Status and Bytes through to
 * the wrapped result.
 */
using Sydavan.Client;

namespace Sydavan.ComInterop
{
    internal class ComReadResult: IReadResult
    {
        private ReadResult result;

        internal ComReadResult( ReadResult result )
        {
            this.result = result;
        }

        public StateServerResult Status
        {
            get { return result.Status; }
        }

        public byte[] Bytes
        {
            get { return result.Bytes; }
        }
    }
}
