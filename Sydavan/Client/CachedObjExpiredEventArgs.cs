  using System;

  namespace Sydavan.Client
  {

    ///<summary>
    ///Provides data for the CachedDataAccessor.CachedObjectExpired event.
    ///</summary>
    public class CachedObjExpiredEventArgs : EventArgs
    {
      /// <summary>
      /// Only the three expiration reasons mapped below are accepted; any other event code makes
      /// construction throw, so adding a new service event code requires a new case here.
      /// </summary>
      internal CachedObjExpiredEventArgs(CachedDataAccessor cda, uint appId, StateServerKey key, StateServerEventCode code)
      {
        _cda = cda;
        _appId = appId;
        _key = key;
        switch (code)
        {
          case StateServerEventCode.LowMemory:
            _code = CachedObjectEventCode.LowMemory;
            break;
          case StateServerEventCode.Timeout:
            _code = CachedObjectEventCode.ObjectTimeout;
            break;
          case StateServerEventCode.ObjectDependency:
            _code = CachedObjectEventCode.Dependency;
            break;
          default:
            // Throwing here means no event args object exists for an unmapped code, so the event
            // can't be raised with a guessed reason.
            throw new NotImplementedException("Unexpected event code returned from sydavan_svcdotnet.");
        }
      }

      ///<summary>
      ///Gets the CachedDataAccessor that raised the CachedObjectExpired event.
      ///</summary>
      public CachedDataAccessor CachedDataAccessor
      {
        get { return _cda; }
      }

      ///<summary>
      ///Gets or sets the disposition of the cached object that has expired.
      ///</summary>
      public CachedObjectDisposition CachedObjectDisposition
      {
        get { return _disp; }
        // The handler sets this to choose what becomes of the expired object; if no handler
        // assigns it, the value stays Remove.
        set { _disp = value; }
      }

      ///<summary>
      ///Gets the application id of the cached object that has expired.
      ///</summary>
      public uint AppId
      {
        get { return _appId; }
      }

      ///<summary>
      ///Gets the StateServerKey of the cached object that has expired.
      ///</summary>
      public StateServerKey Key
      {
        get { return _key; }
      }

      ///<summary>
      ///Gets the event code corresponding to the expiration of the cached object.
      ///</summary>
      public CachedObjectEventCode CachedObjectEventCode
      {
        get { return _code; }
      }

      private CachedDataAccessor _cda;
      private uint _appId;
      private StateServerKey _key;
      /// <summary>
      /// Remove is the default disposition, so an object is removed unless a handler chooses
      /// otherwise.
      /// </summary>
      private CachedObjectDisposition _disp = CachedObjectDisposition.Remove;
      /// <summary>
      /// This initial value is always overwritten by the constructor's switch, which either assigns
      /// a code or throws.
      /// </summary>
      private CachedObjectEventCode _code = CachedObjectEventCode.ObjectTimeout;
    }
  }
