// TEMPORARY (deleted on merging branch client): the data-side members the management side uses.
using System;
using System.Collections.Generic;

namespace Sydavan.StateServer
{
    [Serializable]
    public class StoredObject
    {
        public uint AppId;
        public byte[] Key;
        public string KeyString;
        public byte[] Data;
    }

    public partial class StateServerService
    {
        readonly Dictionary<string, StoredObject> _tmp = new Dictionary<string, StoredObject>();
        public int ObjectCount { get { lock (_tmp) return _tmp.Count; } }
        public long ObjectBytes { get { return 0; } }
        public long CreateCount { get { return 0; } }
        public long ReadCount { get { return 0; } }
        public long UpdateCount { get { return 0; } }
        public long DeleteCount { get { return 0; } }
        public string[] GetAppNames() { return new string[0]; }
        public void ClearAllObjects() { lock (_tmp) _tmp.Clear(); }
        public StoredObject[] ExportObjects() { lock (_tmp) return new List<StoredObject>(_tmp.Values).ToArray(); }
        public void ImportObject(StoredObject o, bool overwrite)
        {
            string k = o.AppId + ":" + Convert.ToBase64String(o.Key);
            lock (_tmp) if (overwrite || !_tmp.ContainsKey(k)) _tmp[k] = o;
        }
        uint AppIdOf(string appName) { return 0; }
    }
}
