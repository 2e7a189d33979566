using System.Collections;
using System.Collections.Specialized;
using System.Web.SessionState;

namespace Sydavan.Web {
  /// <summary>
  /// Provides a small wrapper around a HttpSessionState instance that allows it to
  /// act like an ISessionDictionary object.
  /// </summary>
  internal class SessionStateAdapter : Sydavan.Client.ISessionDictionary, IEnumerable {
    /// <summary>
    /// Holds the live session, not a copy, so every write, remove or clear through this adapter
    /// changes the request's session directly.
    /// </summary>
    private HttpSessionState session;

    /// <summary>
    /// Initializes a new instance of the SessionStateAdapter class.
    /// </summary>
    /// <param name="session">The Session instance to wrap.</param>
    public SessionStateAdapter(HttpSessionState session) {
      this.session = session;
    }

    public void Clear() {
      session.Clear();
    }

    public int Count {
      get { return session.Count; }
    }

    public IEnumerator GetEnumerator() {
      return session.GetEnumerator();
    }

    public object SyncRoot {
      get { return session.SyncRoot; }
    }

    public NameObjectCollectionBase.KeysCollection Keys {
      get { return session.Keys; }
    }

    public void Remove(string name) {
      session.Remove(name);
    }

    public void RemoveAt(int index) {
      session.RemoveAt(index);
    }

    /// <summary>
    /// Implemented explicitly, so the string indexer is reachable only through ISessionDictionary.
    /// Callers holding the adapter type use the int indexer.
    /// </summary>
    object Sydavan.Client.ISessionDictionary.this[string name] {
      get { return session[name]; }
      set { session[name] = value; }
    }

    public object this[int index] {
      get { return session[index]; }
      set { session[index] = value; }
    }
  }
}
