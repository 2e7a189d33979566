// Stand-in for the StateServer service: the data side. Objects keyed by app id and key bytes, with their
// lock, timeout, priority, dependencies and replication flag; app names mapped to ids; expiry events for
// the owner of a registered app id, fetched by polling.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Sydavan.StateServer
{
    public partial class StateServerService
    {
        /// <summary>The lock age CachedDataAccessor.LockTimeout reports; a read asking AbortTimedOutLocks breaks older locks.</summary>
        const int LockTimeoutSeconds = 90;
        /// <summary>An event owner that has not polled for this long, a few of the client's 250 ms poll intervals, is gone.</summary>
        static readonly TimeSpan OwnerTimeout = TimeSpan.FromSeconds(2);

        readonly object _sync = new object();
        readonly Dictionary<string, StoredObject> _objects = new Dictionary<string, StoredObject>();
        readonly Dictionary<string, uint> _appIds = new Dictionary<string, uint>();
        readonly Dictionary<uint, string> _eventOwners = new Dictionary<uint, string>();
        readonly Dictionary<string, List<ExpiryEvent>> _events = new Dictionary<string, List<ExpiryEvent>>();
        readonly Dictionary<string, DateTime> _lastPolls = new Dictionary<string, DateTime>();
        TimeSpan _clockOffset;
        Timer _sweeper;
        long _version, _creates, _reads, _updates, _deletes;

        public int ObjectCount { get { lock (_sync) return _objects.Count; } }

        public long ObjectBytes
        {
            get
            {
                lock (_sync)
                {
                    long n = 0;
                    foreach (StoredObject o in _objects.Values)
                        n += o.Data.Length;
                    return n;
                }
            }
        }

        public long CreateCount { get { lock (_sync) return _creates; } }
        public long ReadCount { get { lock (_sync) return _reads; } }
        public long UpdateCount { get { lock (_sync) return _updates; } }
        public long DeleteCount { get { lock (_sync) return _deletes; } }

        DateTime Now { get { return DateTime.UtcNow + _clockOffset; } }

        /// <summary>Moves the server's clock forward, so timeouts and lock ages can be tried without waiting.</summary>
        public void AdvanceClock(TimeSpan by)
        {
            lock (_sync)
                _clockOffset += by;
            Sweep();
        }

        public uint AppNameToId(string appName)
        {
            lock (_sync)
            {
                uint id;
                if (!_appIds.TryGetValue(appName, out id))
                {
                    // Taken from the name, so a name keeps its id across restarts; the top four bits stay clear.
                    byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(appName));
                    id = BitConverter.ToUInt32(hash, 0) & 0x0FFFFFFF;
                    while (id == 0 || _appIds.ContainsValue(id))
                        id = (id + 1) & 0x0FFFFFFF;
                    _appIds[appName] = id;
                }
                return id;
            }
        }

        public string[] GetAppNames()
        {
            lock (_sync)
                return new List<string>(_appIds.Keys).ToArray();
        }

        /// <summary>Expired objects of this app id go to the owner as events instead of being removed.</summary>
        public void RegisterForEvents(uint appId, string owner)
        {
            lock (_sync)
            {
                _eventOwners[appId] = owner;
                _lastPolls[owner] = DateTime.UtcNow;
            }
        }

        /// <summary>Hands over the owner's events. Each object stays locked under the event's lock id and gets
        /// another timeout interval; the owner deletes it or leaves it.</summary>
        public ExpiryEvent[] PollEvents(string owner)
        {
            lock (_sync)
            {
                _lastPolls[owner] = DateTime.UtcNow;
                List<ExpiryEvent> list;
                if (!_events.TryGetValue(owner, out list))
                    return new ExpiryEvent[0];
                _events.Remove(owner);
                foreach (ExpiryEvent e in list)
                {
                    StoredObject o;
                    if (_objects.TryGetValue(e.Key.Id, out o))
                    {
                        o.EventPending = false;
                        o.Touched = Now;
                    }
                }
                return list.ToArray();
            }
        }

        /// <summary>Stores a new object, locked under lockId unless that is null.</summary>
        public DataStatus Create(StoredObject o, string lockId, out long version)
        {
            version = 0;
            lock (_sync)
            {
                if (Find(o.AppId, o.Key) != null)
                    return DataStatus.AlreadyExists;
                Store(o);
                version = o.Version;
                o.LockId = lockId;
                o.LockTime = Now;
                _creates++;
                return DataStatus.Success;
            }
        }

        /// <summary>Reads an object; an object locked by someone else reads as Locked, with the object as it is
        /// for its metadata. A peek ignores locks, takes none and leaves the timeout alone.</summary>
        public DataStatus Read(uint appId, byte[] key, string lockId, bool takeLock, bool abortTimedOutLocks, bool peek, out StoredObject copy)
        {
            copy = null;
            lock (_sync)
            {
                StoredObject o = Find(appId, key);
                if (o == null)
                    return DataStatus.NotFound;
                if (abortTimedOutLocks && o.LockId != null && Now - o.LockTime > TimeSpan.FromSeconds(LockTimeoutSeconds))
                    o.LockId = null;
                copy = o;
                if (!peek && o.LockId != null && o.LockId != lockId)
                    return DataStatus.Locked;
                if (takeLock && !peek)
                {
                    o.LockId = lockId;
                    o.LockTime = Now;
                }
                if (!peek && (!o.IsAbsoluteTimeout || o.IsAbsoluteTimeoutOnRead))
                    o.Touched = Now;
                _reads++;
                return DataStatus.Success;
            }
        }

        /// <summary>Takes the lock, or renews it when lockId already holds it.</summary>
        public DataStatus AcquireLock(uint appId, byte[] key, string lockId)
        {
            lock (_sync)
            {
                StoredObject o = Find(appId, key);
                if (o == null)
                    return DataStatus.NotFound;
                if (o.LockId != null && o.LockId != lockId)
                    return DataStatus.Locked;
                o.LockId = lockId;
                o.LockTime = Now;
                return DataStatus.Success;
            }
        }

        /// <summary>Locked means lockId does not hold the lock.</summary>
        public DataStatus ReleaseLock(uint appId, byte[] key, string lockId)
        {
            lock (_sync)
            {
                StoredObject o = Find(appId, key);
                if (o == null)
                    return DataStatus.NotFound;
                if (o.LockId != lockId)
                    return DataStatus.Locked;
                o.LockId = null;
                return DataStatus.Success;
            }
        }

        /// <summary>Replaces the data (when given) and the settings (when given) of an object no one else holds.</summary>
        public DataStatus Update(uint appId, byte[] key, string lockId, byte[] data, StoredObject settings, bool unlock, out long version)
        {
            version = 0;
            lock (_sync)
            {
                StoredObject o = Find(appId, key);
                if (o == null)
                    return DataStatus.NotFound;
                if (o.LockId != null && o.LockId != lockId)
                    return DataStatus.Locked;
                if (data != null)
                    o.Data = data;
                if (settings != null)
                {
                    o.TimeoutSeconds = settings.TimeoutSeconds;
                    o.IsAbsoluteTimeout = settings.IsAbsoluteTimeout;
                    o.Priority = settings.Priority;
                    o.AllowReplication = settings.AllowReplication;
                }
                o.Version = version = ++_version;
                o.Touched = Now;
                if (unlock)
                    o.LockId = null;
                _updates++;
                return DataStatus.Success;
            }
        }

        /// <summary>Removes an object that is unlocked or held by lockId, and with it its dependents.</summary>
        public DataStatus Delete(uint appId, byte[] key, string lockId)
        {
            lock (_sync)
            {
                StoredObject o = Find(appId, key);
                if (o == null)
                    return DataStatus.NotFound;
                if (o.LockId != null && o.LockId != lockId)
                    return DataStatus.Locked;
                Remove(o);
                _deletes++;
                return DataStatus.Success;
            }
        }

        public void Clear(uint appId)
        {
            lock (_sync)
                foreach (StoredObject o in new List<StoredObject>(_objects.Values))
                    if (o.AppId == appId && _objects.ContainsKey(o.Id))
                        Remove(o);
        }

        public void ClearAllObjects()
        {
            lock (_sync)
                _objects.Clear();
        }

        /// <summary>The keys of one app's objects, or of every object.</summary>
        public ObjectKey[] ListKeys(bool allApps, uint appId)
        {
            lock (_sync)
            {
                List<ObjectKey> keys = new List<ObjectKey>();
                foreach (StoredObject o in _objects.Values)
                    if (allApps || o.AppId == appId)
                        keys.Add(new ObjectKey(o.AppId, o.Key, o.KeyString, o.IsSession));
                return keys.ToArray();
            }
        }

        public StoredObject[] ExportObjects()
        {
            lock (_sync)
                return new List<StoredObject>(_objects.Values).ToArray();
        }

        public void ImportObject(StoredObject o, bool overwrite)
        {
            lock (_sync)
            {
                if (!overwrite && _objects.ContainsKey(o.Id))
                    return;
                o.LockId = null;
                o.EventPending = false;
                Store(o);
            }
        }

        void Store(StoredObject o)
        {
            if (_sweeper == null)
                _sweeper = new Timer(delegate { Sweep(); }, null, 250, 250);
            o.Parents = o.Parents ?? new ObjectKey[0];
            o.Version = ++_version;
            o.Touched = Now;
            _objects[o.Id] = o;
        }

        /// <summary>The object under this key, unless its timeout has just removed it.</summary>
        StoredObject Find(uint appId, byte[] key)
        {
            StoredObject o;
            if (!_objects.TryGetValue(ObjectKey.Identify(appId, key), out o))
                return null;
            if (Due(o))
                Expire(o, ExpiryReason.Timeout);
            return _objects.ContainsKey(o.Id) ? o : null;
        }

        bool Due(StoredObject o)
        {
            return o.TimeoutSeconds > 0 && !o.EventPending && Now - o.Touched >= TimeSpan.FromSeconds(o.TimeoutSeconds);
        }

        void Sweep()
        {
            lock (_sync)
            {
                DropGoneOwners();
                foreach (StoredObject o in new List<StoredObject>(_objects.Values))
                    if (_objects.ContainsKey(o.Id) && Due(o))
                        Expire(o, ExpiryReason.Timeout);
            }
        }

        /// <summary>An owner silent for OwnerTimeout loses its apps, whose objects then expire as those of an app
        /// with no owner; the objects of its pending events are removed.</summary>
        void DropGoneOwners()
        {
            foreach (KeyValuePair<string, DateTime> poll in new List<KeyValuePair<string, DateTime>>(_lastPolls))
            {
                if (DateTime.UtcNow - poll.Value < OwnerTimeout)
                    continue;
                _lastPolls.Remove(poll.Key);
                foreach (KeyValuePair<uint, string> app in new List<KeyValuePair<uint, string>>(_eventOwners))
                    if (app.Value == poll.Key)
                        _eventOwners.Remove(app.Key);
                List<ExpiryEvent> list;
                if (!_events.TryGetValue(poll.Key, out list))
                    continue;
                _events.Remove(poll.Key);
                foreach (ExpiryEvent e in list)
                {
                    StoredObject o;
                    if (_objects.TryGetValue(e.Key.Id, out o) && o.EventPending)
                        Remove(o);
                }
            }
        }

        /// <summary>An object of an app with an event owner is locked and reported to it; any other is removed.</summary>
        void Expire(StoredObject o, ExpiryReason reason)
        {
            string owner;
            if (!_eventOwners.TryGetValue(o.AppId, out owner))
            {
                Remove(o);
                return;
            }
            if (o.EventPending)
                return;
            o.EventPending = true;
            o.LockId = Guid.NewGuid().ToString();
            o.LockTime = Now;
            List<ExpiryEvent> list;
            if (!_events.TryGetValue(owner, out list))
                _events[owner] = list = new List<ExpiryEvent>();
            list.Add(new ExpiryEvent { Key = new ObjectKey(o.AppId, o.Key, o.KeyString, o.IsSession), Reason = reason, LockId = o.LockId });
        }

        /// <summary>Removing a parent expires its dependents with ObjectDependency.</summary>
        void Remove(StoredObject o)
        {
            string id = o.Id;
            _objects.Remove(id);
            foreach (StoredObject child in new List<StoredObject>(_objects.Values))
            {
                if (!_objects.ContainsKey(child.Id) || !Array.Exists(child.Parents, p => p.Id == id))
                    continue;
                child.Parents = Array.FindAll(child.Parents, p => p.Id != id);
                Expire(child, ExpiryReason.ObjectDependency);
            }
        }
    }
}
