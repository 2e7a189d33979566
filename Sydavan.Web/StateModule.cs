using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.Util;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using Sydavan.Client;

namespace Sydavan.Web {
  /// <summary>
  /// Provides SYDAVAN-based session state management for ASP.NET.
  /// </summary>
  /// <remarks>
  /// <para>Applications with high scalability or availability requirements can
  /// take advantage of this module by specifying it in place of the
  /// built-in SessionStateModule via the modules section of the
  /// application configuration, installing SYDAVAN on a state server, and
  /// then adding a sydavan_server key to the appSettings of the application
  /// configuration file, containing the address of the server where SYDAVAN
  /// is installed, in SYDAVAN format (e.g. "network://10.1.2.3:6055")</para>
  /// <para>This module is thread-safe, but takes a per-session exclusive lock
  /// for the duration of the request. Thus, requests in the same session
  /// requiring access to session state will be serialized, at a cost of
  /// having to serialize the entire contents of the session object to a
  /// backing store between requests.</para>
  /// </remarks>
  public class StateModule: IHttpModule, ISessionSerializer {
    /// <summary>
    /// This class represents an exception thrown when the state module is
    /// unable to acquire an exclusive session lock due to timeout.
    /// </summary>
    [Serializable]
    public class SessionAcquisitionTimeoutException: HttpException {
      /// <summary>
      /// Create a new instance of the SessionAcquisitionTimeoutException class.
      /// </summary>
      /// <param name="message">The exception text.</param>
      public SessionAcquisitionTimeoutException(String message): base(message) {}
    }

    /// <summary>
    /// This private delegate type is bound to the RaiseOnStart method of the
    /// built-in SessionStateModule.
    /// </summary>
    /// <param name="ea">The event arguments.</param>
    private delegate void RaiseOnStartDelegate(EventArgs ea);
    /// <summary>
    /// These signatures must match the static ReadValueFromStream and WriteValueToStream methods
    /// bound in the static constructor, or CreateDelegate throws there.
    /// </summary>
    private delegate object ReadValueFromStreamDelegate(BinaryReader reader);
    private delegate void WriteValueToStreamDelegate(object value, BinaryWriter writer);

    private HttpApplication httpApp = null;
    private HttpSessionState session = null;
    private SessionAccessor _sessionAccessor = null;
    /// <summary>
    /// Size of the stored session read at acquire time. Zero means nothing was stored, so there is
    /// nothing to load and nothing to overwrite.
    /// </summary>
    private int byteCountFromStateServer = 0;
    private bool isNewSession = true;
    private bool isHandlerReadOnly = false;
    private bool timedOut = false;
    private bool okToClearSessionOnRelease = true;
    private RaiseOnStartDelegate SessionStateModule_RaiseOnStart = null;
    /// <summary>
    /// Guarded by this instance's monitor. Set by a waiting request so that ReleaseContext knows to
    /// pulse.
    /// </summary>
    private bool otherThreadsWaiting = false;
    private static PropertyInfo _isAbandonedProperty = null;
    private static TraceSwitch traceLevel;
    /// <summary>
    /// Shared by all instances, so the lock-timeout warning is logged once per app domain unless
    /// tracing is verbose.
    /// </summary>
    private static bool loggedLockTimeout = false;
    private static ReadValueFromStreamDelegate WebUtil_ReadValueFromStream = null;
    private static WriteValueToStreamDelegate WebUtil_WriteValueToStream = null;
    private static FieldInfo isNewSessionFI = null;
    private static FieldInfo sessionDictionaryFI = null;
    private static PropertyInfo isDirtyPI = null;
    private static ObjectPreemptionPriority configuredSessionPreemptionPriority = ObjectPreemptionPriority.Standard;
    /// <summary>
    /// Maps a session ID to the module whose request currently holds that session. Read and changed
    /// only under its SyncRoot.
    /// </summary>
    private static Hashtable activeSessions = new Hashtable(100);

    [System.Runtime.InteropServices.DllImport("sydavan_svccli.dll",
      EntryPoint="Sosslib_log")]
    private static extern void Sosslib_log(string message);

    static StateModule() {
      traceLevel = new TraceSwitch("Sydavan.StateModule",
        "Send log messages from the SYDAVAN StateModule to the SYDAVAN logger.");
      // A configured level of Off is raised to Info, so Info messages are always logged.
      if (traceLevel.Level == TraceLevel.Off) {
        traceLevel.Level = TraceLevel.Info;
      }

      // Set up delegates for System.Web's AltSerialization, which serializes
      // simple types without using BinaryFormatter.
      Assembly systemWebAssembly = Assembly.GetAssembly(typeof(WorkItem));
      Type webUtilType = systemWebAssembly.GetType("System.Web.Util.AltSerialization");
      // If System.Web lacks these members, the static constructor throws and no StateModule can be
      // created in this app domain.
      WebUtil_ReadValueFromStream = (ReadValueFromStreamDelegate)Delegate.CreateDelegate(
        typeof(ReadValueFromStreamDelegate), webUtilType, "ReadValueFromStream");
      WebUtil_WriteValueToStream = (WriteValueToStreamDelegate)Delegate.CreateDelegate(
        typeof(WriteValueToStreamDelegate), webUtilType, "WriteValueToStream");

      // Bind to the _newSession field of HttpSessionState, which is how ASP.NET
      // keeps track of new sessions on the app-domain side. We use this field to
      // control what user code sees through HttpSessionState.IsNewSession.
      isNewSessionFI = typeof(HttpSessionState).GetField("_newSession", BindingFlags.Instance |
        BindingFlags.NonPublic);

      // We keep track of whether the session has been dirtied during the
      // request so we only write back the session contents when they changed.
      // Because there's no public access to that state, we dig into the internals.
      Type httpSessionStateType = typeof(HttpSessionState);
      sessionDictionaryFI = httpSessionStateType.GetField("_dict", BindingFlags.Instance
        | BindingFlags.NonPublic);
      Type sessionDictionaryType = httpSessionStateType.Assembly.GetType(
        "System.Web.SessionState.SessionDictionary");
      isDirtyPI = sessionDictionaryType.GetProperty("Dirty", BindingFlags.Instance
        | BindingFlags.NonPublic);

      // We allow the preemption priority of backing store sessions to be configured,
      // with a default of standard.
      try {
        // The name is matched case-insensitively. A missing or unparsable value keeps Standard,
        // because the exception is swallowed.
        string pp = ConfigurationSettings.AppSettings.Get("sydavan_SessionPreemptionPriority");
        if(pp != null) {
          configuredSessionPreemptionPriority = (ObjectPreemptionPriority)(Enum.Parse(typeof(ObjectPreemptionPriority), pp, true));
        }
      } catch(Exception) {
      }
    }

    /// <summary>
    /// Derived classes can override this method to initialize
    /// some internal structures used by the serializer. For
    /// SYDAVAN, which uses AltSerialization (through reflection)
    /// and doesn't require any internal initialization, this
    /// code is included for completeness.
    /// </summary>
    [Obsolete("Override Init(HttpApplication) instead - don't forget to call the base class in your override!")]
    protected virtual void InitSerialization() {}

    /// <summary>
    /// Called to deserialize a data item from a stream.
    /// </summary>
    /// <param name="reader">A BinaryReader instance wrapping the input stream.</param>
    /// <returns>An object containing the deserialized value.</returns>
    protected virtual object ReadValueFromStream(BinaryReader reader) {
      return WebUtil_ReadValueFromStream(reader);
    }

    /// <summary>
    /// Called to serialize a data item, prepending the serialized form
    /// with the type of the value. 
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="writer">A BinaryWriter instance wrapping the output stream.</param>
    protected virtual void WriteValueToStream(object value, BinaryWriter writer) {
      WebUtil_WriteValueToStream(value, writer);
    }


    /// <summary>
    /// Called by the ASP.NET runtime to initialize the module
    /// </summary>
    /// <param name="httpApp">The <c>HttpApplication</c> instance
    /// for the application that created this instance.</param>
    public virtual void Init(HttpApplication httpApp) {
      this.httpApp = httpApp;

      if (traceLevel.TraceInfo) {
        Log("Initializing new StateModule instance");
      }

      // Find the built-in SessionStateModule so that we can raise the
      // session's OnStart event through its RaiseOnStart method.
      Type sessionModuleType = typeof(HttpSessionState).Assembly.GetType(
        "System.Web.SessionState.SessionStateModule");
      // The built-in SessionStateModule must be registered, because this module raises OnStart
      // through it. Init fails otherwise.
      for (int i = 0; i < httpApp.Modules.Count; i++) {
        if (httpApp.Modules[i].GetType() == sessionModuleType) {
          SessionStateModule_RaiseOnStart = (RaiseOnStartDelegate)Delegate.CreateDelegate(
            typeof(RaiseOnStartDelegate), httpApp.Modules[i], "RaiseOnStart");
          break;
        }
      }
      if (SessionStateModule_RaiseOnStart == null) {
        throw new InvalidOperationException("Unable to identify SessionStateModule in HttpApplication's module list");
      }

      // We only clear the session on release if every module registered
      // after us is a built-in System.Web module.
      byte[] modulesKey = typeof(IHttpModule).Assembly.GetName().GetPublicKey();
      // Walks back from the last module to this one. Any module in between whose assembly public
      // key differs from System.Web's stops session clearing. KeysEqual treats a null key as
      // different.
      for (int i = httpApp.Modules.Count - 1; i >= 0; i--) {
        IHttpModule module = httpApp.Modules[i];
        
        if (module == this) {
          okToClearSessionOnRelease = true;
          break;
        }

        if (!KeysEqual(module.GetType().Assembly.GetName().GetPublicKey(), modulesKey)) {
          okToClearSessionOnRelease = false;
          break;
        }
      }

      httpApp.AcquireRequestState += new EventHandler(OnAcquireState);
      httpApp.ReleaseRequestState += new EventHandler(OnReleaseState);
      httpApp.EndRequest += new EventHandler(OnEndRequest);

      InitSerialization();

      // Registered so that session expiration can also use this instance's serialization.
      SessionExpirationManager.RegisterSessionSerializer(this);
    }

    private bool KeysEqual(byte[] key1, byte[] key2) {
      if ((key1 == null) || (key2 == null)) {
        return false;
      }

      if (key1.Length != key2.Length) {
        return false;
      }

      for (int i = 0; i < key1.Length; i++) {
        if (key1[i] != key2[i]) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// ~StateModule finalizer just calls Dispose(false).
    /// </summary>
    ~StateModule() {
      Dispose(false);
    }

    /// <summary>
    /// Called by the runtime when this module is being disposed.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// This function is called either by the runtime Dispose() or
    /// the finalize method, with the <c>isDisposing</c> parameter
    /// distinguishing the two.
    /// </summary>
    /// <param name="isDisposing">Indicates the source of the call, the
    /// client method Dispose() or the finalizer.</param>
    protected virtual void Dispose(bool isDisposing) {
      if (isDisposing) {
        // Releases any session entry this request still holds, so waiting requests are not left
        // blocked.
        ReleaseContext();
        if (traceLevel.TraceInfo) {
          Log("StateModule instance Disposed");
        }
      }
    }

    private void OnAcquireState(object o, EventArgs ea) {
      // Reset per request, because one module instance serves its application's requests one after
      // another.
      timedOut = false;
      _sessionAccessor = null;

      try {
        session = httpApp.Context.Session;
        // The handler needs no session. Nothing is locked, and both release handlers skip Release.
        if (session == null) {
          return;
        }

        if (traceLevel.TraceVerbose) {
          Log("Acquiring state for sessionId " + session.SessionID +
            "; URL: " + httpApp.Context.Request.RawUrl);
        }

        // A read-only handler reads without Writable, and Release never saves its changes.
        isHandlerReadOnly = httpApp.Context.Handler is IReadOnlySessionState;

        if (!WaitForSession(session.SessionID)) {
          if (traceLevel.TraceWarning) {
            Log("Unable to lock session. SessionID: " + session.SessionID);
          }
          throw new SessionAcquisitionTimeoutException(
            "Request timed out while waiting to acquire access to a session");
        }

        ReadOptions ro = ReadOptions.CachedObjectValidityCheck |
          ReadOptions.ReloadExpiredSessions;
        if (!isHandlerReadOnly) {
          ro |= ReadOptions.Writable;
        }

        ReadResult readResult = null;

        // Polls every 500 ms for as long as the state server reports the session Locked. There is
        // no retry limit; the loop ends on another status or an exception.
        while ((readResult = SessionAccessor.Read(ro)).Status == StateServerResult.Locked) {
          System.Threading.Thread.Sleep(500);
        }

        Acquire(ref readResult);
      } catch (Exception) {
        // Drops this module's activeSessions entry and disposes the accessor, so a failed
        // acquisition does not block other requests for the same session.
        ReleaseContext();
        throw;
      }
    }

    /// <summary>
    /// Waits for all other requests sharing our session to finish,
    /// then registers this module as the holder of the session lock.
    /// </summary>
    private bool WaitForSession(string sessionID) {
      int requestWithLockID = 0;
      string sessionOfSessionWithLock = null;
      string sessionWithLockURL = null;
      bool sessionWithLockIsReadOnly = false;
      StateModule sessionWithLock;

      lock (activeSessions.SyncRoot) {
        sessionWithLock = (StateModule)(activeSessions[sessionID]);

        while (sessionWithLock != null && sessionWithLock != this) {
          // Set once the table lock is given up, so that the finally retakes only what was released.
          bool tableLockReleased = false;
          try {
            // Lock the module holding the session so that we can wait
            // for it to pulse us when it releases the session.
            lock (sessionWithLock) {
              // A holder with no session, or with a different one, will not remove this entry on
              // release. The entry is dropped instead of being waited on.
              if (sessionWithLock.session == null || sessionWithLock.session.SessionID != sessionID) {
                if (traceLevel.TraceError) {
                  if (sessionWithLock.session == null) {
                    Log("Session lock for session: " + sessionID + " held by module with no active session. Breaking lock.");
                  } else {
                    Log("Session lock for session: " + sessionID + " held by module currently supporting a different session (" +
                      sessionWithLock.session.SessionID + "). Breaking lock.");
                  }
                }
                activeSessions.Remove(sessionID);
                Monitor.PulseAll(sessionWithLock);
                sessionWithLock = null;
                // The continue runs the finally, which retakes the table lock. With
                // sessionWithLock null, the loop then ends and this module claims the entry.
                Monitor.Exit(activeSessions.SyncRoot);
                tableLockReleased = true;
                continue;
              }
              sessionWithLock.otherThreadsWaiting = true;
              // Release the session table lock while we wait.
              Monitor.Exit(activeSessions.SyncRoot);
              tableLockReleased = true;

              // And save debug info for logging.
              sessionOfSessionWithLock = sessionWithLock.session.SessionID;
              // Hash codes of the HttpApplication identify requests in the log, matching the
              // prefix Log writes.
              requestWithLockID = sessionWithLock.httpApp.GetHashCode();
              sessionWithLockURL = sessionWithLock.httpApp.Context.Request.RawUrl;

              sessionWithLockIsReadOnly = sessionWithLock.isHandlerReadOnly;
              if (traceLevel.TraceVerbose) {
                Log("Waiting for another request to release shared session: SessionID: " +
                  sessionID + " / " + sessionOfSessionWithLock +
                  "; Request holding lock [" + requestWithLockID + "]: isReadOnly: " + sessionWithLockIsReadOnly +
                  ", URL: " + sessionWithLockURL +
                  "; Request waiting for lock: [" + httpApp.GetHashCode() + "]: isReadOnly: " + isHandlerReadOnly + 
                  ", URL: " + httpApp.Context.Request.RawUrl);
              }
              // Wait gives up the holder's monitor until ReleaseContext pulses. The entry is read
              // again afterwards, because another waiter may have claimed it first.
              Monitor.Wait(sessionWithLock);
            }
          } catch (ThreadAbortException) {
            // Marks the abort so that ReleaseContext does not warn about not holding the lock.
            timedOut = true;
            if (traceLevel.TraceWarning) {
              Log("Thread aborted while waiting for shared session: SessionID: " +
                sessionID + " / " + sessionOfSessionWithLock +
                "; Request holding lock [" + requestWithLockID + "]: isReadOnly: " + sessionWithLockIsReadOnly +
                ", URL: " + sessionWithLockURL +
                "; Request waiting for lock: [" + httpApp.GetHashCode() + "]: isReadOnly: " + isHandlerReadOnly +
                ", URL: " + httpApp.Context.Request.RawUrl);
            }
            throw;
          } finally {
            if (tableLockReleased) {
              Monitor.Enter(activeSessions.SyncRoot);
            }
          }

          sessionWithLock = (StateModule)(activeSessions[sessionID]);
        }

        // Claimed while the table lock is held. This is the only place an entry is added.
        activeSessions[sessionID] = this;
      }
      return true;
    }

    private void Acquire(ref ReadResult readResult) {
      // NotFound means the state server has no such session, so it counts as new.
      if (readResult.Status == StateServerResult.NotFound) {
        byteCountFromStateServer = 0;
        isNewSession = true;
      } else {
        byteCountFromStateServer = readResult.ByteStreamSize;
        isNewSession = false;
      }

      lock (session.SyncRoot) {
        if (!isNewSession) {
          // Discard any local contents before loading the stored session.
          session.Clear();
        }

        // The runtime's own new-session flag is overwritten, so IsNewSession reflects the state
        // server. OnStart is raised only when the server has no session.
        if (isNewSession != session.IsNewSession) {
          isNewSessionFI.SetValue(session, isNewSession);
          if (isNewSession) {
            session.Clear();

            // Release the session lock while raising the OnStart event.
            Monitor.Exit(session.SyncRoot);
            try {
              SessionStateModule_RaiseOnStart(EventArgs.Empty);
            } finally {
              Monitor.Enter(session.SyncRoot);
            }
          }
        }

        // Nothing stored, so there is nothing to load and the session stays as OnStart left it.
        if (byteCountFromStateServer == 0) {
          return;
        }

        // A valid cached object is the dictionary saved by SaveSessionForCache. Copying it skips
        // deserializing the bytes.
        if (readResult.IsCachedObjectValid) {
          ReloadSessionFromCache((IDictionary)(readResult.CachedObject));
        } else {
          ((ISessionSerializer)this).Deserialize(readResult.Bytes, new SessionStateAdapter(session));
        }

        // Loading the session dirtied it; mark it clean so that it is only
        // written back to the state server if a handler changes it.
        isDirtyPI.SetValue(sessionDictionaryFI.GetValue(session),
          false, null);
      }
    }

    private void OnReleaseState(object o, EventArgs ea) {
      try {
        if (session != null) {
          Release();
        }
      } finally {
        ReleaseContext();
      }
    }

    /// <summary>
    /// EndRequest also runs when a request ends before ReleaseRequestState. After OnReleaseState
    /// has run, session is null, so nothing is done twice.
    /// </summary>
    private void OnEndRequest(object o, EventArgs ea) {
      try {
        if (session != null) {
          Release();
        }
      } finally {
        ReleaseContext();
      }
    }

    private void Release() {
      // An abandoned session is deleted only if it exists on the state server. Its contents are
      // neither saved nor cleared here.
      if (SessionWasAbandoned) {
        if (!isNewSession) {
          SessionAccessor.Delete();
        }
        isNewSession = true;
        return;
      }
      
      // If there's nothing to save, exit - don't touch the state server.
      if (session.Count == 0 && byteCountFromStateServer == 0) {
        return;
      }

      Object sessionDictionary = sessionDictionaryFI.GetValue(session);
      bool sessionDictionaryIsDirty = (bool)isDirtyPI.GetValue(sessionDictionary, null);

      // Only writable requests that changed the session write back. Unchanged sessions cost no
      // state server write.
      if (sessionDictionaryIsDirty && !isHandlerReadOnly) {
        int dataLength;

        byte[] sessionData = ((ISessionSerializer)this).Serialize(new SessionStateAdapter(session),
          out dataLength);

        try {
          if (isNewSession) {
            try {
              CreateInfo ci = new CreateInfo(session.Timeout);
              ci.PreemptionPriority = configuredSessionPreemptionPriority;
              SessionAccessor.Create(ci,
                SaveSessionForCache(), sessionData, 0, dataLength,
                false);
            } catch (StateServerException sse) {
              // Another request created the session first; retry as an update.
              if (sse.StatusCode == StateServerResult.CollisionWhileObjectPending) {
                // The retry runs Release once more as an Update. isNewSession is now false, so it
                // cannot re-enter this branch.
                isNewSession = false;
                Release(); // retry
              } else {
                throw;
              }
            }
          } else {
            SessionAccessor.Update(SaveSessionForCache(),
              sessionData, 0, dataLength, true /* release */);
          }
        } catch (ObjectLockedException ole) {
          if ((!loggedLockTimeout && traceLevel.TraceWarning) || traceLevel.TraceVerbose) {
            Log("Session (" + session.SessionID + ") no longer locked at update time: " + ole.Message);
            loggedLockTimeout = true;
          }
        }
      }

      // Clear the local session unless modules registered after us may
      // still use its contents.
      if (okToClearSessionOnRelease) {
        lock (session.SyncRoot) {
          session.Clear();
        }
      }
    }

    byte[] ISessionSerializer.Serialize(ISessionDictionary session, out int dataLength) {
      dataLength = 0;
      // Estimates 32 bytes per entry, with a minimum of 256. For example, 3 entries give 96,
      // raised to 256.
      int estimatedBytes = ((session.Count) << 5);

      if (estimatedBytes < 256) {
        estimatedBytes = 256;
      }

      // If the session size is bigger than that, then take 115%
      // of what we got back from the state server, so the buffer
      // rarely has to grow while writing.

      if (byteCountFromStateServer > estimatedBytes) {
        // For example, 1000 stored bytes give a 1150-byte buffer.
        estimatedBytes = (int)(byteCountFromStateServer * 1.15);
      }

      lock (session.SyncRoot) {
        using(MemoryStream ms = new MemoryStream(estimatedBytes)) {
          using(BinaryWriter writer = new BinaryWriter(ms)) {
            int sessionDictionaryCount = session.Count;
            // An empty session writes no count, giving 0 bytes. Acquire never deserializes when
            // the stored size is 0.
            if(sessionDictionaryCount > 0) {
              writer.Write(sessionDictionaryCount);

              foreach(String key in session.Keys) {
                writer.Write(key);
                WriteValueToStream(session[key], writer);
              }
            }

            writer.Flush();

            dataLength = (int)ms.Length;

            // GetBuffer returns the whole backing array, which may be longer than the data.
            // Callers must use dataLength.
            return ms.GetBuffer();
          }
        }
      }
    }

    void ISessionSerializer.Deserialize(byte[] stateData, ISessionDictionary session) {
      using(MemoryStream ms = new MemoryStream(stateData)) {
        using(BinaryReader reader = new BinaryReader(ms)) {
          // The layout must match Serialize: an Int32 count, then for each entry a length-prefixed
          // key and a value in WriteValueToStream format. Fewer than 4 bytes makes ReadInt32
          // throw.
          int dictionarySize = reader.ReadInt32();
          for(int i=0; i < dictionarySize; i++) {
            string key = reader.ReadString();
            session[key] = ReadValueFromStream(reader);
          }
        }
      }
    }

    private void ReloadSessionFromCache(IDictionary sessionContents) {
      foreach(DictionaryEntry de in sessionContents) {
        // HttpSessionState's _dict (read: SessionDictionary) dirties on every set_Item.
        session[(string)(de.Key)] = de.Value;
      }
    }

    private IDictionary SaveSessionForCache() {
      // Copies the entries into a new dictionary, because Release may clear the live session after
      // this is stored.
      IDictionary sessionCache = new HybridDictionary(session.Count);
      foreach(String key in session.Keys) {
        sessionCache[key] = session[key];
      }
      return sessionCache;
    }

    private bool SessionWasAbandoned {
      get { return (bool)(IsAbandonedProperty.GetValue(session, null)); }
    }

    private static PropertyInfo IsAbandonedProperty {
      // Since Abandon sets this internal property, we dig it up to verify...
      get {
        // Looked up once and shared by all instances. Throws if HttpSessionState has no
        // IsAbandoned property.
        if (_isAbandonedProperty == null) {
          _isAbandonedProperty = typeof(HttpSessionState).GetProperty("IsAbandoned",
            BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
          if (_isAbandonedProperty == null) {
            throw new InvalidOperationException("Unable to access IsAbandoned property from HttpSessionState");
          }
        }
        return _isAbandonedProperty;
      }
    }

    private void ReleaseContext() {
      if (session != null) {
        try {
          StateModule sessionLock = null;
          String sessionID = session.SessionID;

          lock (activeSessions.SyncRoot) {
            sessionLock = (StateModule)(activeSessions[sessionID]);
            // The entry is removed only when this module holds it. After a broken lock, it may
            // belong to another module.
            if (sessionLock == this) {
              activeSessions.Remove(sessionID);
            }
          }

          // Taken after the table lock is released. A waiter holds this monitor from its check
          // until Wait, so the pulse is not lost.
          lock (this) {
            if (otherThreadsWaiting) {
              Monitor.PulseAll(this);
            }
            otherThreadsWaiting = false;
          }

          if (sessionLock != this && !timedOut && traceLevel.TraceWarning) {
            Log("Not holding session lock when releasing context for sessionId: " + sessionID);
          }

          if (traceLevel.TraceInfo && httpApp.Context.Error != null) {
            Exception requestEx = httpApp.Context.Error;
            Log("Request terminated with at least one exception: " + requestEx.GetType().Name +
              ": " + requestEx.Message);
          } else if (traceLevel.TraceVerbose) {
            Log("Releasing context for sessionId: " + sessionID);
          }
        } finally {
          // Runs even if logging throws. Once session is null, later calls from the other release
          // handler do nothing.
          if (_sessionAccessor != null) {
            _sessionAccessor.Dispose();
          }
          _sessionAccessor = null;
          session = null;
        }
      }
    }

    private void Log(string message) {
      Sosslib_log("StateModule[" + httpApp.GetHashCode() + "]: " + message);
    }

    /// <summary>
    /// Created on first use for the current session ID and disposed in ReleaseContext. Needs an
    /// active session.
    /// </summary>
    private SessionAccessor SessionAccessor {
      get {
        if (_sessionAccessor == null) {
          if (session == null) {
            throw new InvalidOperationException("Attempted to access state server without a session");
          }

          _sessionAccessor = new SessionAccessor(session.SessionID, false);
        }
        return _sessionAccessor;
      }
    }
  }
}
