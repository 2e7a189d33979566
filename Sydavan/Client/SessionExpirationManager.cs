namespace Sydavan.Client
{
    /// <summary>
    /// Holds the serializer that session expiration uses to read an expired session's bytes.
    /// </summary>
    public static class SessionExpirationManager
    {
        private static ISessionSerializer _serializer;

        /// <summary>Every module instance registers itself; the latest registration is kept.</summary>
        public static void RegisterSessionSerializer(ISessionSerializer serializer)
        {
            _serializer = serializer;
        }
    }
}
