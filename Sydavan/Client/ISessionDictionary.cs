using System.Collections.Specialized;

namespace Sydavan.Client
{
    /// <summary>
    /// The session contents as an ISessionSerializer reads and fills them (the shape of System.Web's
    /// session item collection).
    /// </summary>
    public interface ISessionDictionary
    {
        int Count { get; }

        object SyncRoot { get; }

        NameObjectCollectionBase.KeysCollection Keys { get; }

        object this[string name] { get; set; }
    }
}
