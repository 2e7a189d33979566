// Stand-in for the StateServer service's management agent (the native component behind Sydavan.ClientMgt):
// one host (this machine) with its configuration, join/leave/restart, statistics from the data side, backup and
// restore of objects to files, remote stores with gateways and replication, and the remote-client configuration
// (start option --remote-client). The licence knows no valid key: GeoServer and the Management Pack stay off
// unless a test switches them on with SetLicensedForTest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace Sydavan.StateServer
{
    /// <summary>A refused management request: Kind names the kind of failure, Key the message resource or the bad field.</summary>
    [Serializable]
    public class ManagementFault : Exception
    {
        public readonly string Kind, Key;

        public ManagementFault(string kind, string key) : base(kind + ": " + key) { Kind = kind; Key = key; }

        protected ManagementFault(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Kind = info.GetString("Kind");
            Key = info.GetString("Key");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Kind", Kind);
            info.AddValue("Key", Key);
            base.GetObjectData(info, context);
        }
    }

    [Serializable]
    public class HostConfig
    {
        public IPAddress NetInterface, SubnetMask, MulticastIP, GatewayAddress;
        public uint ManagementPort, ServerPort, InterconnectPort, MaxStoreMemory, GatewayPort;
        public bool AutoJoin;
        public string LicenseKey;

        public HostConfig Copy() { return (HostConfig)MemberwiseClone(); }
    }

    [Serializable]
    public class HostInfo
    {
        public HostConfig Config;
        public IPAddress[] Interfaces;
        public bool IsLocal, Joined, GeoServerLicensed, ManagementPackLicensed, LargeMultiProcLicensed, GridComputingLicensed;
        public string LicensedVersion = string.Empty;
        /// <summary>Null: no licence key, so no date.</summary>
        public DateTime? MaintenanceExpirationDate, LicenseExpirationDate;
        public int MaxLicensedHost = 1, MaxLicensedRemCli, ObjectCount;
        public long ObjectBytes, CreateCount, ReadCount, UpdateCount, DeleteCount;
        public string ServerVersion;
    }

    [Serializable]
    public class RemoteStoreInfo
    {
        public string Name;
        public int ManagementPort;
        public bool AutoStart, Running, Syncing, Reachable;
        public long RequestCount;
        public List<IPEndPoint> Gateways = new List<IPEndPoint>();

        public RemoteStoreInfo Copy()
        {
            RemoteStoreInfo c = (RemoteStoreInfo)MemberwiseClone();
            c.Gateways = new List<IPEndPoint>(Gateways);
            return c;
        }
    }

    [Serializable]
    public class BackRestInfo
    {
        public int Run;
        public bool IsBackup, InProgress;
        public string Id, DirectoryPath, Error;
        public long SuccessfulObjects, FailedObjects, SkippedObjects, SuccessfulFiles, FailedFiles;

        public BackRestInfo Copy() { return (BackRestInfo)MemberwiseClone(); }
    }

    public partial class StateServerService
    {
        const int MaxGateways = 8;
        // Parsed rather than IPAddress.Loopback/Broadcast: Mono's read-only instances do not serialize.
        static readonly IPAddress Loopback = IPAddress.Parse("127.0.0.1"), Broadcast = IPAddress.Parse("255.255.255.255");
        readonly object _mgtLock = new object();
        HostConfig _config;
        bool _joined = true, _geoServerLicensed, _managementPackLicensed;
        readonly List<RemoteStoreInfo> _remoteStores = new List<RemoteStoreInfo>();
        RemoteStoreInfo _remoteClient;
        BackRestInfo _backRest = new BackRestInfo();
        volatile bool _cancelBackRest;

        bool IsRemoteClient { get { return Array.IndexOf(_args, "--remote-client") >= 0; } }

        HostConfig Config
        {
            get
            {
                if (_config == null)
                {
                    _config = new HostConfig();
                    IPAddress[] nics = LocalInterfaces();
                    _config.NetInterface = nics.Length > 1 ? nics[1] : Loopback;
                    _config.SubnetMask = IPAddress.Parse("255.255.255.0");
                    _config.MulticastIP = IPAddress.Parse("224.0.0.17");
                    _config.ServerPort = (uint)ServerAddress.Port;
                    _config.ManagementPort = _config.ServerPort + 1;
                    _config.InterconnectPort = _config.ServerPort + 2;
                    _config.MaxStoreMemory = 1024;
                    _config.AutoJoin = true;
                    _config.GatewayAddress = Broadcast;
                    _config.GatewayPort = _config.ServerPort;
                    _config.LicenseKey = string.Empty;
                }
                return _config;
            }
        }

        /// <summary>Loopback first, then this machine's other IPv4 addresses.</summary>
        static IPAddress[] LocalInterfaces()
        {
            List<IPAddress> list = new List<IPAddress> { Loopback };
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                foreach (UnicastIPAddressInformation a in nic.GetIPProperties().UnicastAddresses)
                    if (a.Address.AddressFamily == AddressFamily.InterNetwork && !list.Contains(a.Address))
                        list.Add(a.Address);
            return list.ToArray();
        }

        // ---- host ----

        public HostInfo GetHost()
        {
            lock (_mgtLock)
            {
                HostInfo h = new HostInfo();
                h.Config = Config.Copy();
                h.Interfaces = LocalInterfaces();
                h.IsLocal = !IsRemoteClient;
                h.Joined = _joined;
                h.GeoServerLicensed = _geoServerLicensed;
                h.ManagementPackLicensed = _managementPackLicensed;
                h.ObjectCount = ObjectCount;
                h.ObjectBytes = ObjectBytes;
                h.CreateCount = CreateCount;
                h.ReadCount = ReadCount;
                h.UpdateCount = UpdateCount;
                h.DeleteCount = DeleteCount;
                h.ServerVersion = typeof(StateServerService).Assembly.GetName().Version.ToString();
                return h;
            }
        }

        void CheckHost(IPAddress address)
        {
            if (!Config.NetInterface.Equals(address))
                throw new ManagementFault("RemoteHost", "ERR_CANT_CONNECT_REMOTE");
        }

        public void JoinHost(IPAddress address)
        {
            lock (_mgtLock)
            {
                CheckHost(address);
                if (_joined) throw new ManagementFault("CantComplete", "ERR_HOST_ALREADY_ACTIVE_OR_JOINING");
                _joined = true;
            }
        }

        public void LeaveHost(IPAddress address)
        {
            lock (_mgtLock)
            {
                CheckHost(address);
                if (!_joined) throw new ManagementFault("CantComplete", "ERR_HOST_ALREADY_INACTIVE_OR_LEAVING");
                _joined = false;
            }
        }

        /// <summary>The service starts again: the host joins if it auto-joins, remote stores set to auto-start start.</summary>
        public void RestartHost(IPAddress address)
        {
            lock (_mgtLock)
            {
                CheckHost(address);
                _joined = Config.AutoJoin;
                foreach (RemoteStoreInfo r in _remoteStores)
                    r.Running = r.AutoStart;
            }
        }

        public void UpdateHost(IPAddress address, HostConfig c)
        {
            lock (_mgtLock)
            {
                CheckHost(address);
                if ((c.LicenseKey ?? string.Empty) != Config.LicenseKey) throw Bad("LicenseKey");
                if (Array.IndexOf(LocalInterfaces(), c.NetInterface) < 0) throw Bad("MgtServerIP");
                uint mask = Octets(c.SubnetMask);
                if (mask == 0) throw Bad("SubnetAddressAllZero");
                if ((~mask & (~mask + 1)) != 0) throw Bad("SubnetMask");
                if (Octets(c.MulticastIP) == 0) throw Bad("MulticastIPAllZero");
                if (Octets(c.MulticastIP) >> 28 != 0xE) throw Bad("DiscoveryIP");
                if (!IsPort(c.ManagementPort)) throw Bad("ManagementPort");
                if (!IsPort(c.ServerPort)) throw Bad("ServerPort");
                if (!IsPort(c.InterconnectPort)) throw Bad("InterconnectPort");
                if (c.ManagementPort == c.ServerPort || c.ManagementPort == c.InterconnectPort || c.ServerPort == c.InterconnectPort)
                    throw Bad("PortsMustBeDifferent");
                if (c.MaxStoreMemory < 1 || c.MaxStoreMemory > 4096) throw Bad("InitialStoreReservedSize");
                if (c.GatewayAddress != null && !c.GatewayAddress.Equals(Broadcast) && !IsUnicast(c.GatewayAddress))
                    throw Bad("GatewayIP");
                if (!IsPort(c.GatewayPort)) throw Bad("GatewayPort");
                _config = c.Copy();
            }
        }

        static ManagementFault Bad(string field) { return new ManagementFault("Parameter", field); }

        static bool IsPort(long port) { return port >= 1 && port <= 65535; }

        static uint Octets(IPAddress a)
        {
            byte[] b = a.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        static bool IsUnicast(IPAddress a)
        {
            uint v = Octets(a);
            return v != 0 && v != 0xFFFFFFFF && v >> 28 != 0xE;
        }

        /// <summary>Test-only switch: the licence accepts no key, so only a test's own call turns an option on.</summary>
        public void SetLicensedForTest(bool geoServer, bool managementPack)
        {
            lock (_mgtLock)
            {
                _geoServerLicensed = geoServer;
                _managementPackLicensed = managementPack;
            }
        }

        // ---- store ----

        public void TestStore()
        {
            if (!_joined) throw new ManagementFault("CantComplete", "ERR_STORE_NOT_ACTIVE");
        }

        // ---- backup / restore ----

        public BackRestInfo GetBackRest()
        {
            lock (_mgtLock) return _backRest.Copy();
        }

        public static string DefaultBackupDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Backup"); }
        }

        /// <summary>appIdType: 0 all applications, 1 the default application, 2 the application named appName.</summary>
        public int Backup(string directoryPath, string backupId, int appIdType, string appName, ulong maxFileSizeBytes)
        {
            string dir = directoryPath ?? DefaultBackupDirectory;
            string id = backupId ?? DateTime.Now.ToString("yyyyMMddHHmmss");
            if (id.Length == 0 || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || id.Contains("_"))
                throw new ManagementFault("BackRest", "ERR_INVALID_BR_ID");
            if (appIdType == 2 && Array.IndexOf(GetAppNames(), appName) < 0) throw new ManagementFault("BackRest", "ERR_BR_BAD_ARG_APP_ID");
            try { Directory.CreateDirectory(dir); }
            catch (Exception) { throw new ManagementFault("BackRest", "ERR_INVALID_BR_PATH"); }
            if (Directory.GetFiles(dir, id + "_*.bak").Length > 0) throw new ManagementFault("BackRest", "ERR_BR_BACKUP_FILE_EXISTS");
            uint? only = appIdType == 0 ? (uint?)null : (appIdType == 1 ? 0u : AppNameToId(appName));
            return StartBackRest(true, id, dir, delegate(BackRestInfo info)
            {
                List<StoredObject> batch = new List<StoredObject>();
                long size = 0;
                int file = 0;
                foreach (StoredObject o in ExportObjects())
                {
                    if (_cancelBackRest) break;
                    if (only.HasValue && o.AppId != only.Value) { lock (_mgtLock) info.SkippedObjects++; continue; }
                    batch.Add(o);
                    size += (o.Key == null ? 0 : o.Key.Length) + (o.Data == null ? 0 : o.Data.Length);
                    if (maxFileSizeBytes != 0 && (ulong)size >= maxFileSizeBytes) { WriteBackupFile(info, dir, id, ++file, batch); size = 0; }
                }
                if (batch.Count > 0 || file == 0) WriteBackupFile(info, dir, id, ++file, batch);
            });
        }

        void WriteBackupFile(BackRestInfo info, string dir, string id, int number, List<StoredObject> batch)
        {
            try
            {
                using (FileStream fs = File.Create(Path.Combine(dir, id + "_" + number + ".bak")))
                    new BinaryFormatter().Serialize(fs, batch.ToArray());
                lock (_mgtLock) { info.SuccessfulFiles++; info.SuccessfulObjects += batch.Count; }
            }
            catch (Exception)
            {
                lock (_mgtLock) { info.FailedFiles++; info.FailedObjects += batch.Count; }
            }
            batch.Clear();
        }

        public int Restore(string directoryPath, string backupId, bool overwriteExisting)
        {
            string dir = directoryPath ?? DefaultBackupDirectory;
            if (!Directory.Exists(dir)) throw new ManagementFault("BackRest", "ERR_INVALID_BR_PATH");
            string[] files = Directory.GetFiles(dir, (backupId ?? "*") + "_*.bak");
            if (files.Length == 0) throw new ManagementFault("BackRest", "ERR_BR_RESTORE_FILES");
            Array.Sort(files);
            return StartBackRest(false, backupId, dir, delegate(BackRestInfo info)
            {
                HashSet<string> existing = new HashSet<string>();
                foreach (StoredObject o in ExportObjects()) existing.Add(o.Id);
                foreach (string f in files)
                {
                    StoredObject[] objects;
                    try
                    {
                        using (FileStream fs = File.OpenRead(f)) objects = (StoredObject[])new BinaryFormatter().Deserialize(fs);
                    }
                    catch (Exception) { lock (_mgtLock) info.FailedFiles++; continue; }
                    foreach (StoredObject o in objects)
                    {
                        if (_cancelBackRest) return;
                        bool skip = !overwriteExisting && existing.Contains(o.Id);
                        try { if (!skip) ImportObject(o, overwriteExisting); }
                        catch (Exception) { lock (_mgtLock) info.FailedObjects++; continue; }
                        lock (_mgtLock) { if (skip) info.SkippedObjects++; else info.SuccessfulObjects++; }
                    }
                    lock (_mgtLock) info.SuccessfulFiles++;
                }
            });
        }

        int StartBackRest(bool isBackup, string id, string dir, Action<BackRestInfo> work)
        {
            BackRestInfo info;
            lock (_mgtLock)
            {
                if (_backRest.InProgress) throw new ManagementFault("BackRest", "ERR_BACKREST_IN_PROGRESS");
                info = new BackRestInfo { Run = _backRest.Run + 1, IsBackup = isBackup, InProgress = true, Id = id, DirectoryPath = dir };
                _backRest = info;
                _cancelBackRest = false;
            }
            Thread t = new Thread(delegate()
            {
                try { work(info); }
                catch (Exception e) { lock (_mgtLock) info.Error = e.Message; }
                lock (_mgtLock)
                {
                    if (_cancelBackRest && info.Error == null) info.Error = "cancelled";
                    info.InProgress = false;
                }
            });
            t.IsBackground = true;
            t.Start();
            return info.Run;
        }

        public void CancelBackRest()
        {
            lock (_mgtLock)
            {
                if (!_backRest.InProgress) throw new ManagementFault("CantComplete", "ERR_BR_NOT_IN_PROGRESS");
                _cancelBackRest = true;
            }
        }

        // ---- remote stores and the remote-client configuration (name null) ----

        RemoteStoreInfo Find(string name)
        {
            if (name == null)
            {
                if (!IsRemoteClient) throw new ManagementFault("CantComplete", "ERR_LOCAL_ONLY");
                if (_remoteClient == null) _remoteClient = new RemoteStoreInfo { ManagementPort = (int)Config.ManagementPort };
                return _remoteClient;
            }
            CheckGeoServer();
            RemoteStoreInfo r = _remoteStores.Find(x => x.Name == name);
            if (r == null) throw new ManagementFault("NotFound", "ERR_REMOTE_STORE_NOT_FOUND");
            return r;
        }

        void CheckGeoServer()
        {
            if (!_geoServerLicensed) throw new ManagementFault("GeoServer", "");
        }

        public bool GeoServerLicensed { get { return _geoServerLicensed; } }

        public RemoteStoreInfo GetRemoteClient()
        {
            RemoteStoreInfo c;
            lock (_mgtLock)
            {
                if (!IsRemoteClient) return null;
                c = Find(null).Copy();
            }
            c.Reachable = Reachable(c.Gateways) != null;
            return c;
        }

        public RemoteStoreInfo[] GetRemoteStores()
        {
            RemoteStoreInfo[] list;
            lock (_mgtLock) list = _remoteStores.ConvertAll(r => r.Copy()).ToArray();
            foreach (RemoteStoreInfo r in list) r.Reachable = Reachable(r.Gateways) != null;
            return list;
        }

        public void AddRemoteStore(string name, int managementPort, IPEndPoint gateway)
        {
            lock (_mgtLock)
            {
                CheckGeoServer();
                if (string.IsNullOrEmpty(name) || name.Length > 79 || name.IndexOfAny(new[] { ' ', ',', '\t' }) >= 0) throw Bad("BadRemStoreName");
                if (_remoteStores.Exists(r => r.Name == name)) throw new ManagementFault("Exists", "ERR_REMOTE_STORE_ALREADY_EXISTS");
                if (!IsPort(managementPort)) throw Bad("BadRemStoreMgtPort");
                if (!IsPort(gateway.Port)) throw Bad("BadRemStoreGatewayPort");
                if (managementPort == gateway.Port) throw Bad("RemStorePortsIdentical");
                if (!IsUnicast(gateway.Address)) throw Bad("BadRemStoreGatewayAddress");
                if (_remoteStores.Exists(r => r.Gateways.Contains(gateway))) throw Bad("RemStoreGatewayExists");
                RemoteStoreInfo s = new RemoteStoreInfo { Name = name, ManagementPort = managementPort };
                s.Gateways.Add(gateway);
                _remoteStores.Add(s);
            }
        }

        public void RemoveRemoteStore(string name)
        {
            lock (_mgtLock) _remoteStores.Remove(Find(name));
        }

        public void SetRemoteStore(string name, int managementPort, bool autoStart)
        {
            lock (_mgtLock)
            {
                RemoteStoreInfo r = Find(name);
                if (!IsPort(managementPort)) throw Bad("InvalidPortValue");
                r.ManagementPort = managementPort;
                r.AutoStart = autoStart;
            }
        }

        public void StopRemoteStore(string name)
        {
            lock (_mgtLock) Find(name).Running = false;
        }

        /// <summary>Starts replication to the remote store; with sync, first copies every object to it through a gateway.</summary>
        public void StartRemoteStore(string name, bool sync)
        {
            RemoteStoreInfo r;
            lock (_mgtLock)
            {
                r = Find(name);
                r.Running = true;
                if (!sync || r.Syncing) return;
                r.Syncing = true;
            }
            List<IPEndPoint> gateways;
            lock (_mgtLock) gateways = new List<IPEndPoint>(r.Gateways);
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    StateServerService remote = Connect(Reachable(gateways));
                    if (remote != null)
                        foreach (StoredObject o in ExportObjects())
                        {
                            remote.ImportObject(o, true);
                            lock (_mgtLock) r.RequestCount++;
                        }
                }
                catch (Exception) { }
                lock (_mgtLock) r.Syncing = false;
            });
        }

        public void TestRemoteStore(string name)
        {
            List<IPEndPoint> gateways;
            lock (_mgtLock) gateways = new List<IPEndPoint>(Find(name).Gateways);
            if (Reachable(gateways) == null) throw new ManagementFault("CantComplete", "ERR_TEST_FAILED");
        }

        public void AddGateway(string name, IPEndPoint gateway)
        {
            lock (_mgtLock)
            {
                RemoteStoreInfo r = Find(name);
                if (!IsPort(gateway.Port)) throw Bad("InvalidPortValue");
                if (!IsUnicast(gateway.Address)) throw Bad("InvalidIPAddress");
                if (name == null && gateway.Port == r.ManagementPort) throw Bad("BadDbGatewayPort");
                if (r.Gateways.Contains(gateway)) throw Bad("GatewayIPAndPortAlreadyAdded");
                if (r.Gateways.Count >= MaxGateways) throw Bad("TooManyGateways");
                r.Gateways.Add(gateway);
            }
        }

        public void RemoveGateway(string name, IPEndPoint gateway)
        {
            lock (_mgtLock)
            {
                RemoteStoreInfo r = Find(name);
                if ((name != null && r.Gateways.Count == 1) || !r.Gateways.Remove(gateway))
                    throw new ManagementFault("CantRemoveGateway", "ERR_CANT_REMOVE_GATEWAY");
            }
        }

        /// <summary>Asks the store behind a reachable gateway for its hosts' gateways and adds those not yet listed.</summary>
        public void PopulateGateways(string name)
        {
            List<IPEndPoint> gateways;
            lock (_mgtLock) gateways = new List<IPEndPoint>(Find(name).Gateways);
            StateServerService remote = Connect(Reachable(gateways));
            if (remote == null) throw new ManagementFault("CantComplete", "ERR_CANT_CONNECT_REMOTE");
            HostConfig c = remote.GetHost().Config;
            if (c.GatewayAddress == null) return;
            IPEndPoint found = new IPEndPoint(c.GatewayAddress.Equals(Broadcast) ? c.NetInterface : c.GatewayAddress, (int)c.GatewayPort);
            lock (_mgtLock)
            {
                RemoteStoreInfo r = Find(name);
                if (!r.Gateways.Contains(found)) r.Gateways.Add(found);
            }
        }

        /// <summary>The first gateway that accepts a connection, or null.</summary>
        static IPEndPoint Reachable(List<IPEndPoint> gateways)
        {
            foreach (IPEndPoint g in gateways)
                using (TcpClient c = new TcpClient())
                {
                    try
                    {
                        if (c.ConnectAsync(g.Address, g.Port).Wait(500)) return g;
                    }
                    catch (AggregateException) { }
                }
            return null;
        }

        static StateServerService Connect(IPEndPoint gateway)
        {
            if (gateway == null) return null;
            return (StateServerService)Activator.GetObject(typeof(StateServerService),
                "tcp://" + gateway.Address + ":" + gateway.Port + "/" + ServerAddress.ObjectName);
        }
    }
}
