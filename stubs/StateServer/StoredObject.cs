// Stand-in for the StateServer service: the records the stand-in keeps and hands to its clients.
using System;

namespace Sydavan.StateServer
{
    /// <summary>Outcome of a data operation; the order matches Sydavan.Client.StateServerResult.</summary>
    public enum DataStatus { Success, NotFound, Locked, AlreadyExists }

    /// <summary>Why an object expired; the order matches Sydavan.Client.StateServerEventCode.</summary>
    public enum ExpiryReason { LowMemory, Timeout, ObjectDependency }

    /// <summary>An object's identity: app id and key bytes; the key string and session flag ride along.</summary>
    [Serializable]
    public class ObjectKey
    {
        public uint AppId;
        public byte[] Key;
        public string KeyString;
        public bool IsSession;

        public ObjectKey(uint appId, byte[] key, string keyString, bool isSession)
        {
            AppId = appId;
            Key = key;
            KeyString = keyString;
            IsSession = isSession;
        }

        public string Id { get { return Identify(AppId, Key); } }

        public static string Identify(uint appId, byte[] key)
        {
            return appId.ToString("X8") + ":" + BitConverter.ToString(key);
        }
    }

    /// <summary>A stored object with its settings. The lock and the access time stay on the server.</summary>
    [Serializable]
    public class StoredObject : ObjectKey
    {
        public byte[] Data;
        /// <summary>Zero means the object never times out.</summary>
        public int TimeoutSeconds;
        public bool IsAbsoluteTimeout;
        /// <summary>A read restarts an absolute timeout as well.</summary>
        public bool IsAbsoluteTimeoutOnRead;
        public int Priority;
        public bool AllowReplication;
        public ObjectKey[] Parents = new ObjectKey[0];
        /// <summary>Bumped by every write; clients use it to tell whether their cached copy is current.</summary>
        public long Version;

        [NonSerialized] internal string LockId;
        [NonSerialized] internal DateTime LockTime;
        [NonSerialized] internal DateTime Touched;
        [NonSerialized] internal bool EventPending;

        public StoredObject(uint appId, byte[] key, string keyString, bool isSession) : base(appId, key, keyString, isSession) { }
    }

    /// <summary>An expired object handed to the owner of its app id, locked under LockId.</summary>
    [Serializable]
    public class ExpiryEvent
    {
        public ObjectKey Key;
        public ExpiryReason Reason;
        public string LockId;
    }
}
