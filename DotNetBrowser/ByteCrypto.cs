namespace DotNetBrowser
{
    /// <summary>
    /// The decoder of the hidden string table. That table is not shipped, so ResourceStrings.Lookup
    /// fails before it gets here; there is no decoder.
    /// </summary>
    internal static class ByteCrypto
    {
        internal static byte[] pt(byte[] key, byte[] data)
        {
            throw new System.NotSupportedException();
        }
    }
}
