namespace Sydavan.Client
{
    /// <summary>
    /// Turns a session's contents into the bytes stored for it and back. StateModule implements it
    /// and registers itself with SessionExpirationManager.
    /// </summary>
    public interface ISessionSerializer
    {
        /// <summary>The returned buffer may be longer than the data; dataLength says how much is used.</summary>
        byte[] Serialize(ISessionDictionary session, out int dataLength);

        void Deserialize(byte[] stateData, ISessionDictionary session);
    }
}
