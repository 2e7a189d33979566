using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Sydavan.Client
{
	public class CachedDataAccessor : IDisposable
	{
		#region Protected Constant Definitions
        /// <summary>
        /// Evaluates to 0x0FFFFFFF (268435455). Any app id with one of the top four bits set is
        /// rejected. C# constants may refer to ones declared later, so this order compiles.
        /// </summary>
        protected const uint SOSSLIB_MAX_APP_ID = ( ~MGTI_APPID_SPACE_MASK );
        protected const uint MGTI_APPID_SPACE_MASK = 0xf0000000;
        /// <summary>
        /// Bounds the create, lock and update cycles in Add when the object keeps disappearing
        /// between steps.
        /// </summary>
        protected const uint ADD_RETRY_COUNT = 10;
        #endregion

        #region Protected Data
        /// <summary>
        /// With the defaults, a lock wait lasts at most 200 × 500 ms = 100 s per call. Both values
        /// can be changed through MaxLockAttempts and LockRetryInterval.
        /// </summary>
        protected int _MaxLockAttempts = 200;
        protected int _SleepInterval = 500;
        protected DataAccessor _dataAccessor;
		protected string _StoreKey;
		#endregion

        public CachedDataAccessor( StateServerKey key )
        {
            // Session keys are refused. This constructor leaves _StoreKey null, so its error
            // messages have no key text.
            if( key.IsSessionKey )
                throw new NotSupportedException( StringResources.ERR_CantUseSessionKey );
            _dataAccessor = new StateServerKeyDataAccessor( key, false );
        }

		public CachedDataAccessor( Guid key  )
		{	
            // Guid.ToString() gives the 36-character hyphenated form, which is used only in error
            // messages.
            _StoreKey = key.ToString( );
            _dataAccessor = new DataAccessor( key, false );
        }

		public CachedDataAccessor( Guid key, uint appId )
		{
            // The same 0x0FFFFFFF upper bound applies to every constructor and static method that
            // takes an appId.
            if( appId > SOSSLIB_MAX_APP_ID )
                throw new ArgumentOutOfRangeException( "appId", appId
					, string.Format( StringResources.ERR_InvalidAppId, SOSSLIB_MAX_APP_ID ) );
			_StoreKey = key.ToString( );
            _dataAccessor = new GuidKeyDataAccessor( key, appId, false );
		}

		public CachedDataAccessor( string key )
		{
			if( key == null )
                throw new ArgumentNullException( "key" );
            if( key == string.Empty )
                throw new ArgumentException( StringResources.ERR_ZeroLengthStringKey, "key" );
			_StoreKey = key;
            _dataAccessor = new StringKeyDataAccessor( key, false );
		}

		public CachedDataAccessor( string key, uint appId )
		{
			if( key == null )
                throw new ArgumentNullException( "key" );
			if( key == string.Empty )
                throw new ArgumentException( StringResources.ERR_ZeroLengthStringKey, "key" );
			if( appId > SOSSLIB_MAX_APP_ID )
                throw new ArgumentOutOfRangeException( "appId", appId
					, string.Format( StringResources.ERR_InvalidAppId, SOSSLIB_MAX_APP_ID ) );
			_StoreKey = key;
            _dataAccessor = new StringKeyDataAccessor( key, appId, false );
		}

		public CachedDataAccessor( byte[] key )
		{
			if( key == null )
                throw new ArgumentNullException( "key" );
			// Only 16- or 32-byte keys are accepted. That gives a 32- or 64-character hex string
			// in _StoreKey.
			if( key.Length != 16 && key.Length != 32 )
                throw new ArgumentException( StringResources.ERR_InvalidByteArrayKey, "key" );
			_StoreKey = BytesToString( key );
            _dataAccessor = new ByteKeyDataAccessor( key, false );
		}

		public CachedDataAccessor( byte[] key, uint appId )
		{
			if( key == null )
				throw new ArgumentNullException( "key" );
			if( key.Length != 16 && key.Length != 32 )
                throw new ArgumentException( StringResources.ERR_InvalidByteArrayKey, "key" );
            if( appId > SOSSLIB_MAX_APP_ID )
                throw new ArgumentOutOfRangeException( "appId", appId
					, string.Format( StringResources.ERR_InvalidAppId, SOSSLIB_MAX_APP_ID ) );
			_StoreKey = BytesToString( key );
            _dataAccessor = new ByteKeyDataAccessor( key, appId, false );
		}
        
        /// <summary>
        /// Used to wrap an existing accessor, as the expiry handler does. No key is validated and
        /// _StoreKey stays unset.
        /// </summary>
        protected internal CachedDataAccessor( DataAccessor da )
        {
            _dataAccessor = da;
        }

        /// <summary>
        /// A static constructor runs once per AppDomain, before the first instance is built or any
        /// static member is used. The expiry forwarding is therefore wired up exactly once, and
        /// before RegisterAppName or RegisterAppId can request events.
        /// </summary>
        static CachedDataAccessor()
        {
            DataAccessor.ObjectExpired += new ObjectExpiredEventHandler( DataAccessor_ObjectExpired );
        }

        #region Methods
        public virtual void Add( Object objectToAdd, TimeSpan timeout, bool updateIfExists
            , bool isAbsoluteTimeout, CachedObjectPriority priority, object[] dependencies
            , bool allowReplication, bool lockAfterCreate, bool isAbsoluteTimeoutOnRead )
        {
            // lock(this) serializes calls on one instance. Sleeps during lock retries hold this
            // monitor, so other threads using the same instance wait as well.
            lock( this )
            {
                int i;
                for( i = 0; i < ADD_RETRY_COUNT; i++ )
                {
                    try
                    {
                        CreateInfo createInfo = GenerateCreateInfo( timeout, isAbsoluteTimeout, priority
                            , dependencies, allowReplication, isAbsoluteTimeoutOnRead );
                        _dataAccessor.Create( createInfo, objectToAdd, lockAfterCreate );
                        break;
                    }
                    catch( NotLicensedException ex )
                    {
                        throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                    }
                    catch( StateServerException ex )
                    {
                        if( ex.StatusCode == StateServerResult.ObjectAlreadyExists )
                        {
                            if( updateIfExists )
                            {
                                try
                                {
                                    // An exception thrown here, such as
                                    // CachedObjectLockedException after every lock attempt fails,
                                    // leaves this catch block unhandled by the sibling catch
                                    // clauses. C# never routes an exception raised inside a catch
                                    // block to another catch of the same try, so it reaches the
                                    // caller unwrapped.
                                    AcquireLock( );
                                    // Passing !lockAfterCreate keeps the object locked after the
                                    // update when the caller asked for a locked add, which is the
                                    // same end state a successful Create with lockAfterCreate
                                    // would leave.
                                    Update( objectToAdd, !lockAfterCreate );
                                    break;
                                }
                                catch( CachedObjectNotFoundException )
                                {
                                    // The object vanished between the failed create and the lock
                                    // or update, so the loop tries Create again. AcquireLock
                                    // reports a missing object as CachedObjectNotFoundException,
                                    // and this retry depends on that.
                                    continue;
                                }
                            }
                            else
                            {
                                throw new CachedObjectAlreadyExistsException( String.Format( StringResources.ERR_AddFailedAlreadyExists, _StoreKey ), ex );
                            }
                        }
                        // Reached only for status codes other than ObjectAlreadyExists, because
                        // every ObjectAlreadyExists path above ends in break, continue or throw.
                        throw new StateServerUnavailableException( String.Format( StringResources.ERR_AddFailedSydavanUnavail, _StoreKey ), ex );
                    }
                    catch( ArgumentException )
                    {
                        // For parameter check failures simply propagate the exception
                        throw;
                    }
                    catch( Exception ex )
                    {
                        throw new CachedDataAccessorException( String.Format( StringResources.ERR_AddFailedUnexpected, _StoreKey ), ex );
                    }
                }
                // The loop ends with i equal to ADD_RETRY_COUNT only if every pass hit the
                // "vanished" case. With the limit of 10, that means ten create, lock and update
                // cycles all failed.
                if( i == ADD_RETRY_COUNT )
                {
                    throw new CachedDataAccessorException( String.Format( StringResources.ERR_AddFailedMaxRetries, _StoreKey ) );
                }
            }
        }

        /// <summary>
        /// Validates dependencies and turns them into server keys before any server call, so a bad
        /// dependency fails with an ArgumentException and creates nothing.
        /// </summary>
        private CreateInfo GenerateCreateInfo( TimeSpan timeout, bool isAbsoluteTimeout
            , CachedObjectPriority priority, object[ ] dependencies, bool allowReplication, bool isAbsoluteTimeoutOnRead )
        {
            // A null array and an empty array both mean no dependencies. Only the count is limited
            // here.
            if( dependencies != null && dependencies.Length > CreateInfo.MaxDependencies )
                throw new ArgumentException( string.Format( StringResources.ERR_TooManyParents, CreateInfo.MaxDependencies ), "dependencies" );
            // Only Low is mapped through, and every other priority value becomes Normal.
            ObjectPreemptionPriority pri = ObjectPreemptionPriority.Normal;
            if( priority == CachedObjectPriority.Low )
            {
                pri = ObjectPreemptionPriority.Low;
            }
            StateServerKey[ ] keyDependencies;
            if( dependencies != null && dependencies.Length > 0 )
            {
                keyDependencies = new StateServerKey[ dependencies.Length ];
                for( int i = 0; i < dependencies.Length; i++ )
                {
                    // Types are compared exactly with ==, so an instance of a class derived from
                    // StateServerKey falls into the unsupported-type branch.
                    Type type = dependencies[ i ] == null ? null : dependencies[ i ].GetType( );
                    if( type == typeof( string ) )
                    {
                        // Every string, Guid and byte-array dependency is keyed under
                        // StateServerKey.DefaultAppId at the moment of the call, not under the app
                        // id this accessor was built with. StateServerKey instances keep their own
                        // app id.
                        keyDependencies[ i ] = StringKeyDataAccessor.GenerateKey( ( string )dependencies[ i ], StateServerKey.DefaultAppId );
                    }
                    else if( type == typeof( Guid ) )
                    {
                        byte[ ] b = ( ( Guid )dependencies[ i ] ).ToByteArray( );
                        keyDependencies[ i ] = new StateServerKey( StateServerKey.DefaultAppId, b, b.ToString( ) );
                    }
                    else if( type == typeof( byte[ ] ) )
                    {
                        keyDependencies[ i ] = new StateServerKey( StateServerKey.DefaultAppId, ( byte[ ] )dependencies[ i ], null );
                    }
                    else if( type == typeof( StateServerKey ) )
                    {
                        keyDependencies[ i ] = ( StateServerKey )dependencies[ i ];
                    }
                    else if( type == null )
                    {
                        // ArgumentNullException derives from ArgumentException, so Add passes this
                        // through without wrapping it.
                        throw new ArgumentNullException( "dependencies", StringResources.ERR_NullDependency );
                    }
                    else
                    {
                        throw new ArgumentException( StringResources.ERR_BadDependencyKey, "dependencies" );
                    }
                }
            }
            else
            {
                keyDependencies = null;
            }
            CreateInfo createInfo = new CreateInfo( timeout, isAbsoluteTimeout, pri, keyDependencies, allowReplication );
            createInfo.IsAbsoluteTimeoutOnRead = isAbsoluteTimeoutOnRead;
            return createInfo;
        }

        public virtual void Add( Object objectToAdd, int timeoutMinutes, bool updateIfExists, bool isAbsoluteTimeout
            , CachedObjectPriority priority, object[] dependencies, bool allowReplication, bool lockAfterCreate, bool isAbsoluteTimeoutOnRead )
        {
            // For example, timeoutMinutes 10 becomes a TimeSpan of 00:10:00.
            Add( objectToAdd, TimeSpan.FromMinutes( timeoutMinutes ), updateIfExists, isAbsoluteTimeout, priority, dependencies, allowReplication, lockAfterCreate, isAbsoluteTimeoutOnRead );
        }

        public virtual void Add( Object objectToAdd, int timeoutMinutes, bool updateIfExists, bool isAbsoluteTimeout
            , CachedObjectPriority priority, object[] dependencies, bool allowReplication, bool lockAfterCreate )
        {
            Add( objectToAdd, TimeSpan.FromMinutes( timeoutMinutes ), updateIfExists, isAbsoluteTimeout, priority, dependencies, allowReplication, lockAfterCreate, false );
        }

        public virtual void Add( Object objectToAdd, int timeoutMinutes, bool updateIfExists, bool isAbsoluteTimeout
            , CachedObjectPriority priority, object[] dependencies, bool allowReplication )
        {
            Add( objectToAdd, TimeSpan.FromMinutes( timeoutMinutes ), updateIfExists, isAbsoluteTimeout, priority, dependencies, allowReplication, false, false );
        }

        public virtual void Add( Object objectToAdd, int timeoutMinutes, bool updateIfExists, bool isAbsoluteTimeout
            , CachedObjectPriority priority, object[] dependencies )
        {
            Add( objectToAdd, TimeSpan.FromMinutes( timeoutMinutes ), updateIfExists, isAbsoluteTimeout, priority, dependencies, true, false, false );
        }

        /// <summary>
        /// Defaults: sliding timeout, Normal priority, no dependencies, replication allowed, not
        /// locked after creation, and no absolute timeout on read.
        /// </summary>
        public virtual void Add( Object objectToAdd, int timeoutMinutes, bool updateIfExists )
        {
            Add( objectToAdd, TimeSpan.FromMinutes( timeoutMinutes ), updateIfExists, false
                , CachedObjectPriority.Normal, null, true, false, false );
        }

		public virtual object Retrieve( bool acquireLock )
		{
            lock( this )
            {
                // Attempt to read, retrying while the object is locked by
                // another client.
                for( int i = 0; i < _MaxLockAttempts; i++ )
                {
                    try
                    {
                        // Each read is built from scratch, so a change to AllowDeserializedCaching
                        // takes effect on the next call.
                        ReadOptions ro = ReadOptions.RetrieveObject | ReadOptions.ReturnNonNullIfLocked;
                        if( acquireLock )
                        {
                            ro |= ReadOptions.AcquireLock;
                        }
                        if( AllowDeserializedCaching )
                        {
                            ro |= ReadOptions.CachedObject;
                        }
                        ReadResult rr;
                        // With the defaults, a locked object is re-read up to 200 times, 500 ms
                        // apart, before CachedObjectLockedException is thrown.
                        Object obj = _dataAccessor.ReadObject( ro, out rr );
                        switch( rr.Status )
                        {
                            case StateServerResult.Success:
                                return obj;
                            case StateServerResult.NotFound:
                                return null;
                            case StateServerResult.Locked:
                                // if we haven't yet exceeded the retry count then wait.
                                if( i < _MaxLockAttempts )
                                {
                                    System.Threading.Thread.Sleep( _SleepInterval );
                                    continue;
                                }
                                break;
                            default:
                                throw new CachedDataAccessorException( "An unknown read result was returned from the server: " + ( ( int )rr.Status ).ToString( ) );
                        }
                    }
                    catch( NotLicensedException ex )
                    {
                        throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                    }
                    catch( StateServerException ex )
                    {
                        throw new StateServerUnavailableException( String.Format( StringResources.ERR_RetrieveFailedSydavanUnavail, _StoreKey ), ex );
                    }
                    catch( Exception ex )
                    {
                        throw new CachedDataAccessorException( String.Format( StringResources.ERR_RetrieveFailedUnexpected, _StoreKey ), ex );
                    }
                }

                //Only reached if the object stayed locked on every attempt
                throw new CachedObjectLockedException( String.Format( StringResources.ERR_ObjLockedOnRetrieve, _StoreKey ) );
            }
		}
	
        public virtual void Update( Object objectToUpdate )
        {
            // The one-argument form always releases the lock after the update.
            Update( objectToUpdate, true );

        }

		public virtual void Update( Object objectToUpdate, bool unlockAfterUpdate )
		{
            lock( this )
            {
                // The check uses only the lock state this accessor recorded, and it runs before
                // any serialization or server call. The object must have been locked through
                // AcquireLock or Retrieve(true) on this same instance.
                if( !_dataAccessor.IsLocked )
                {
                    throw new CachedObjectNotLockedException( string.Format( "Object is not locked. Call AcquireLock() or Retrieve(true) prior to performing an update.\r\nObject key: {0}", _StoreKey ) );
                }

                try
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter( );
                    MemoryStream memoryStream = new MemoryStream( );
                    binaryFormatter.Serialize( memoryStream, objectToUpdate );

                    // GetBuffer returns the stream's whole internal array, which is usually larger
                    // than the data written. For example, 1000 serialized bytes may sit in a
                    // 1024-byte buffer, so the count must come from Length and not from the array
                    // size.
                    _dataAccessor.Update( objectToUpdate, memoryStream.GetBuffer( ), 0, ( int )memoryStream.Length, unlockAfterUpdate );
                }
                catch( ObjectNotFoundException ex )
                {
                    throw new CachedObjectNotFoundException( string.Format( StringResources.ERR_UpdateFailedNotFound, _StoreKey ), ex );
                }
                catch( ObjectLockedException ex )
                {
                    throw new CachedObjectLockedException( string.Format( StringResources.ERR_UpdateFailedLockLost, _StoreKey ), ex );
                }
                catch( NotLicensedException ex )
                {
                    throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                }
                catch( StateServerException ex )
                {
                    throw new StateServerUnavailableException( string.Format( StringResources.ERR_UpdateFailedSydavanUnavail, _StoreKey ), ex );
                }
                catch( ArgumentNullException )
                {
                    // For parameter check failures simply propagate the exception
                    throw;
                }
                catch( Exception ex )
                {
                    // Only ArgumentNullException passes through unchanged. Other
                    // ArgumentExceptions and serialization failures, for example a type not marked
                    // serializable, arrive here and are wrapped.
                    throw new CachedDataAccessorException( string.Format( StringResources.ERR_UpdateFailedUnexpected, _StoreKey ), ex );
                }
            }

		}

        public virtual void UpdateMetadata( ObjectMetadata metadata, bool unlock )
		{
            lock( this )
            {
                if( !_dataAccessor.IsLocked )
                {
                    throw new CachedObjectNotLockedException( string.Format( "Object is not locked. Call AcquireLock() or Retrieve(true) prior to updating metadata.\r\nObject key: {0}", _StoreKey ) );
                }
                try
                {
                    // Needs the same locally recorded lock as Update. The unlock argument decides
                    // whether the lock is still held afterward.
                    _dataAccessor.UpdateMetadata( metadata, unlock );
                }
                catch( ObjectNotFoundException ex )
                {
                    throw new CachedObjectNotFoundException( String.Format( StringResources.ERR_UpdateFailedNotFound, _StoreKey ), ex );
                }
                catch( ObjectLockedException ex )
                {
                    throw new CachedObjectLockedException( String.Format( StringResources.ERR_UpdateFailedLockLost, _StoreKey ), ex );
                }
                catch( NotLicensedException ex )
                {
                    throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                }
                catch( StateServerException ex )
                {
                    throw new StateServerUnavailableException( String.Format( StringResources.ERR_UpdateFailedSydavanUnavail, _StoreKey ), ex );
                }
                catch( ArgumentNullException )
                {
                    // For parameter check failures simply propagate the exception
                    throw;
                }
                catch( Exception ex )
                {
                    throw new CachedDataAccessorException( String.Format( StringResources.ERR_UpdateFailedUnexpected, _StoreKey ), ex );
                }
            }
		}

		public virtual ObjectMetadata RetrieveMetadata( bool acquireLock )
		{
			ObjectMetadata objectMetadata = null;
            try
            {
                lock( this )
                {
                    // This setting stays on the underlying accessor and carries over to later
                    // calls, not only this one.
                    _dataAccessor.LockWhenReading = acquireLock;
                    if( acquireLock )
                    {
                        for( int i = 0; i < _MaxLockAttempts; i++ )
                        {
                            ReadMetadataResult resultRetrieve = _dataAccessor.ReadMetadata( ReadOptions.RetrieveObject
                                | ReadOptions.ReturnNonNullIfLocked | ReadOptions.AcquireLock
                                | ReadOptions.AbortTimedOutLocks );
                            if( resultRetrieve.Status == StateServerResult.Locked )
                            {
                                // The last attempt throws without sleeping first. With the
                                // defaults of 200 attempts and 500 ms, the longest wait is 199 ×
                                // 500 ms = 99.5 s.
                                if( i < _MaxLockAttempts - 1 )
                                {
                                    // object locked by someone else, so sleep before retrying.
                                    System.Threading.Thread.Sleep( _SleepInterval );
                                }
                                else
                                {
                                    throw new CachedObjectLockedException( string.Format( StringResources.ERR_ObjLockedOnRetrieve, _StoreKey ) );
                                }
                            }
                            else if( resultRetrieve.Status == StateServerResult.NotFound )
                            {
                                // A missing object gives null, not an exception. Only an
                                // ObjectNotFoundException raised by the accessor becomes
                                // CachedObjectNotFoundException.
                                return null;
                            }
                            else
                            {
                                objectMetadata = resultRetrieve.Metadata;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Just read without locking.
                        ReadMetadataResult resultRetrieve = _dataAccessor.ReadMetadata( ReadOptions.ReturnNonNullIfLocked
                            | ReadOptions.AbortTimedOutLocks );
                        // A single read with no retry. A Locked status falls through and returns
                        // whatever Metadata the result holds.
                        if( resultRetrieve.Status == StateServerResult.NotFound )
                        {
                            return null;
                        }
                        objectMetadata = resultRetrieve.Metadata;
                    }
                }
            }
            catch( CachedObjectLockedException )
            {
                // Rethrown as it is so the catch-all below does not wrap the locked exception
                // raised inside the loop.
                throw;
            }
            catch( ObjectNotFoundException ex )
            {
                throw new CachedObjectNotFoundException( string.Format( StringResources.ERR_RetrieveFailedNotFound, _StoreKey ), ex );
            }
            catch( NotLicensedException ex )
            {
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
            }
            catch( StateServerException ex )
            {
                throw new StateServerUnavailableException( String.Format( StringResources.ERR_RetrieveFailedSydavanUnavail, _StoreKey ), ex );
            }
            catch( Exception ex )
            {
                throw new CachedDataAccessorException( String.Format( StringResources.ERR_RetrieveFailedUnexpected, _StoreKey ), ex );
            }

			return objectMetadata;
		}
        
        public virtual void Remove( )
		{
            lock( this )
            {
                // MaxLockAttempts cannot drop below 1, so the loop always overwrites this value
                // before it is tested after the loop.
                StateServerResult result = StateServerResult.Success;
                for( int i = 0; i < _MaxLockAttempts; i++ )
                {
                    // Acquire the lock
                    try
                    {
                        result = _dataAccessor.AcquireOrUpdateLock( false );
                    }
                    catch( NotLicensedException ex )
                    {
                        throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                    }
                    catch( StateServerException ex )
                    {
                        throw new StateServerUnavailableException( string.Format( StringResources.ERR_LockFailedSydavanUnavail, _StoreKey ), ex );
                    }
                    catch( Exception ex )
                    {
                        throw new CachedDataAccessorException( string.Format( StringResources.ERR_LockFailedUnexpected, _StoreKey ), ex );
                    }

                    // If we obtained the lock then we're done here
                    if( result == StateServerResult.Success )
                    {
                        break;
                    }
                    else if( result == StateServerResult.NotFound )
                    {
                        // Removing an object that is already gone is not an error.
                        return;
                    }
                    else if( result == StateServerResult.Locked )
                    {
                        if( i < _MaxLockAttempts )
                        {
						    System.Threading.Thread.Sleep( _SleepInterval );
                        }
                    }
                    else
                    {
                        throw new CachedDataAccessorException( string.Format( StringResources.ERR_LockFailedUnexpectedResult, _StoreKey ) );
                    }
                }
                // Still Locked here means every attempt found the object held by another client.
                // The last attempt also sleeps before the loop gives up, so the longest wait is
                // MaxLockAttempts × LockRetryInterval, by default 100 s.
                if( result == StateServerResult.Locked )
                {
                    throw new CachedObjectLockedException( string.Format( StringResources.ERR_ObjAlreadyLocked, _StoreKey ) );
                }
                // The delete runs only after the lock is held, so it cannot remove an object
                // another client is in the middle of updating.
                try
                {
                    // Issue the remove
                    _dataAccessor.Delete( );
                }
                catch( ObjectNotFoundException )
                {
                    // If the object's not there it doesn't matter.
                    return;
                }
                catch( ObjectLockedException ex )
                {
                    // The lock was lost between acquiring it and issuing the delete.
                    throw new CachedObjectLockedException( string.Format( StringResources.ERR_RemoveFailedLockLost, _StoreKey ), ex );
                }
                catch( NotLicensedException ex )
                {
                    throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                }
                catch( StateServerException ex )
                {
                    throw new StateServerUnavailableException( string.Format( StringResources.ERR_RemoveFailedSydavanUnavail, _StoreKey ), ex );
                }
                catch( Exception ex )
                {
                    throw new CachedDataAccessorException( string.Format( StringResources.ERR_RemoveFailedUnexpected, _StoreKey ), ex );
                }
            }
		}

		public virtual void AcquireLock( )
		{
            int i;

            lock( this )
            {
                try
                {
                    // Attempt to acquire the lock, retrying while it is held by someone else
                    for( i = 0; i < _MaxLockAttempts; i++ )
                    {
                        // AcquireOrUpdateLock is called with the same argument that Remove uses.
                        StateServerResult result = _dataAccessor.AcquireOrUpdateLock( false );
                        // If we couldn't acquire the lock, sleep if we still have retries left
                        if( result == StateServerResult.Locked )
                        {
                            if( i < _MaxLockAttempts )
                            {
                                // object locked by someone else, so sleep before retrying.
                                System.Threading.Thread.Sleep( _SleepInterval );
                            }
                        }
                        else if( result == StateServerResult.NotFound )
                        {
                            // Add depends on this exception type to decide to retry its create.
                            throw new CachedObjectNotFoundException( String.Format( StringResources.ERR_LockFailedNotFound, _StoreKey ) );
                        }
                        else if( result == StateServerResult.Success )
                        {
                            // Lock acquired, we can leave
                            return;
                        }
                        else
                        {
                            throw new CachedDataAccessorException( string.Format( StringResources.ERR_LockFailedUnexpectedResult, _StoreKey ) );
                        }
                    }
                }
                catch( CachedDataAccessorException )
                {
                    // Keeps the CachedDataAccessorException raised above for an unexpected result
                    // from being wrapped a second time by the catch-all.
                    throw;
                }
                catch( NotLicensedException ex )
                {
                    throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                }
                catch (StateServerException ex)
                {
                    throw new StateServerUnavailableException(string.Format(StringResources.ERR_LockFailedSydavanUnavail, _StoreKey), ex);
                }
                catch( Exception ex )
                {
                    throw new CachedDataAccessorException( string.Format( StringResources.ERR_LockFailedUnexpected, _StoreKey ), ex );
                }

                // If we get to here it means the object was already locked by someone else
                throw new CachedObjectLockedException( string.Format( StringResources.ERR_ObjAlreadyLocked, _StoreKey ) );
            }
		}

        public virtual void ReleaseLock( )
		{
            lock( this )
            {
                // This is the local lock record. If the accessor never took the lock, no server
                // call is made.
                if( !_dataAccessor.IsLocked )
                {
                    // If the object is not locked, don't bother trying to release.
                    return;
                }

                try
                {
                    // Losing the lock or losing the object are both treated as already released,
                    // so this call fails only when the server cannot be reached or on unexpected
                    // errors.
                    _dataAccessor.ReleaseLock( );
                }
                catch( ObjectLockedException )
                {
                    // The lock is no longer ours, so there is nothing to release
                    return;
                }
                catch( ObjectNotFoundException )
                {
                    // Throw nothing if the object is gone by the time the release was called
                    return;
                }
                catch( NotLicensedException ex )
                {
                    throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
                }
                catch( StateServerException ex )
                {
                    throw new StateServerUnavailableException( string.Format( StringResources.ERR_ReleaseFailedUnavail, _StoreKey ), ex );
                }
                catch( Exception ex )
                {
                    throw new CachedDataAccessorException( string.Format( StringResources.ERR_ReleaseFailedUnexpected, _StoreKey ), ex );
                }
            }
		}
        #endregion

        #region Callbacks and their Registration

        /// <summary>
        /// Subscribes or unsubscribes to the CachedObjExpired event. This event is fired when an object
        /// in the cache expires.
        /// </summary>
        public static event CachedObjExpiredEventHandler CachedObjExpired
        {
            add
            {
                UserCachedObjExpired += value;
            }
            remove
            {
                UserCachedObjExpired -= value;
            }
        }
        private static CachedObjExpiredEventHandler UserCachedObjExpired;

        // Receives ObjectExpired events from the DataAccessor and passes them on
        // to the user event handlers.
        private static void DataAccessor_ObjectExpired( object sender, ObjectExpiredEventArgs e )
        {
            // With no subscribers, and when any disposition other than Remove is chosen, the
            // expired object is kept locked instead of deleted.
            if( UserCachedObjExpired != null )
            {
                // The wrapper uses the protected internal constructor, which leaves _StoreKey
                // null. Error messages from this instance therefore carry no key text.
                CachedObjExpiredEventArgs args =
                    new CachedObjExpiredEventArgs( new CachedDataAccessor( e.DataAccessor ), e.AppId, e.Key, e.EventCode );
                // The sender is always null, and every handler shares one args instance. The
                // disposition left after the last handler returns is the one that applies.
                UserCachedObjExpired( null, args );
                if( args.CachedObjectDisposition == CachedObjectDisposition.Remove )
                {
                    e.ObjectDisposition = ObjectDisposition.Delete;
                }
                else
                {
                    e.ObjectDisposition = ObjectDisposition.KeepLocked;
                }
            }
            else
            {
                e.ObjectDisposition = ObjectDisposition.KeepLocked;
            }
        }
        #endregion

        #region Misc

        /// <summary>
        /// Produces upper-case hex, two characters per byte. For example, { 0x0A, 0xFF } becomes
        /// "0AFF". The constructors reject null and empty input before this runs, so the null
        /// return is never hit from them.
        /// </summary>
        private static string BytesToString( byte[ ] bytes )
		{	
            if( bytes == null || bytes.Length == 0 )
            {	
                return null;
            }

			StringBuilder sb = new StringBuilder( bytes.Length*2 );
			foreach (byte b in bytes)
			{
				sb.Append(b.ToString("X2"));
			}
			return sb.ToString( );
		}
        #endregion

        #region Static Methods
        /// <summary>
        /// Registers an application domain name that will be used to
        /// set the default application id for caching access. If you
        /// use registered application domain names you can set attributes
        /// that determine whether objects persist across websites or 
		/// caching sessions etc.
        /// </summary>
        /// <param name="appName">The application name</param>
        /// <example>
		/// Add a value to the cache:
        /// <code>
		/// CachedDataAccessor.RegisterAppName( "MyApplication" );
		/// CachedDataAccessor da = new CachedDataAccessor( "myKey" );
		/// da.Add( theObject, 10, false );
		/// object result = da.Retrieve( false );
		/// </code>
        /// </example>
		public static uint RegisterAppName( string appName )
		{
			return RegisterAppName( appName, true );
		}

        /// <summary>
        /// Registers an application domain name that will be used to
        /// set the default application id for caching access. If you
        /// use registered application domain names you can set attributes
        /// that determine whether objects persist across websites or 
		/// caching sessions etc.
        /// </summary>
        /// <param name="appName">The application name</param>
        /// <param name="registerForEvents">Set to true to register for server events based on this app id.</param>
        /// <example>
		/// Add a value to the cache:
        /// <code>
		/// CachedDataAccessor.RegisterAppName( "MyApplication", false );
		/// CachedDataAccessor da = new CachedDataAccessor( "myKey" );
		/// da.Add( theObject, 10, false );
		/// object result = da.Retrieve( false );
		/// </code>
        /// </example>
		public static uint RegisterAppName( string appName, bool registerForEvents )
		{
			if( appName == null )
				throw new ArgumentNullException( "appName" );
			if( appName == string.Empty )
                throw new ArgumentException( StringResources.ERR_InvalidAppName, "appName" );
			// AppNameToId runs first, so an app name that fails to register leaves the default app
			// id unchanged.
			uint appId = StateServerKey.AppNameToId( appName, registerForEvents );
			// This is process-wide state. Every later dependency key built by GenerateCreateInfo
			// uses this id.
			StateServerKey.DefaultAppId = appId;
			return appId;
		}

        /// <summary>
        /// Registers a numeric application id for server events.
        /// </summary>
        /// <param name="appId">The application id</param>
		public static void RegisterAppId( uint appId )
		{
            if( appId > SOSSLIB_MAX_APP_ID )
                throw new ArgumentOutOfRangeException( "appId", appId
					, string.Format( StringResources.ERR_InvalidAppId, SOSSLIB_MAX_APP_ID ) );
			// Registers for events only, and unlike RegisterAppName it leaves
			// StateServerKey.DefaultAppId unchanged.
			StateServerKey.RegisterForEvents( appId );
		}

        /// <summary>
        /// Removes all objects from the cache.
        /// </summary>
        public static void ClearObjects( )
        {
            try
            {
                //--Clear all objects created with the current default application domain.
                ApplicationNamespace.DefaultNamespace.Clear( );
            }
            catch( NotLicensedException ex )
            {
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
            }
            catch( StateServerException ex )
            {
                throw new StateServerUnavailableException( StringResources.ERR_ClearFailedUnavail, ex );
            }
            catch( Exception ex )
            {
                throw new CachedDataAccessorException( StringResources.ERR_ClearFailedUnexpected, ex );
            }
        }

        /// <summary>
        /// Removes all objects associated with the application name from the cache.
        /// </summary>
        /// <param name="appName">The application name</param>
        public static void ClearObjects( string appName )
        {
            if( appName == null )
                throw new ArgumentNullException( "appName" );
            if( appName == string.Empty )
                throw new ArgumentException( StringResources.ERR_InvalidAppName, "appName" );
            try
            {
                ApplicationNamespace.GetNamespaceFor( appName ).Clear( );
            }
            catch( NotLicensedException ex )
            {
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
            }
            catch( StateServerException ex )
            {
                throw new StateServerUnavailableException( StringResources.ERR_ClearFailedUnavail, ex );
            }
            catch( Exception ex )
            {
                throw new CachedDataAccessorException( StringResources.ERR_ClearFailedUnexpected, ex );
            }
        }

        /// <summary>
        /// Removes all objects associated with the application id from the cache.
        /// </summary>
        /// <param name="appId">The application id</param>
        public static void ClearObjects( uint appId )
        {
            if( appId > SOSSLIB_MAX_APP_ID )
                throw new ArgumentOutOfRangeException( "appId", appId
					, string.Format( StringResources.ERR_InvalidAppId, SOSSLIB_MAX_APP_ID ) );
            try
            {
                ApplicationNamespace.GetNamespaceFor( appId ).Clear( );
            }
            catch( NotLicensedException ex )
            {
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
            }
            catch( StateServerException ex )
            {
                throw new StateServerUnavailableException( StringResources.ERR_ClearFailedUnavail, ex );
            }
            catch( Exception ex )
            {
                throw new CachedDataAccessorException( StringResources.ERR_ClearFailedUnexpected, ex );
            }
        }

        /// <summary>
        /// Removes all objects associated with all application names and ids from the cache.
        /// </summary>
        public static void ClearAllObjects( )
        {
            try
            {
                ApplicationNamespace.GlobalNamespace.Clear( );
            }
            catch( NotLicensedException ex )
            {
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
            }
            catch( StateServerException ex )
            {
                throw new StateServerUnavailableException( StringResources.ERR_ClearFailedUnavail, ex );
            }
            catch( Exception ex )
            {
                throw new CachedDataAccessorException( StringResources.ERR_ClearFailedUnexpected, ex );
            }
        }

        /// <summary>
        /// Executes a cache query and returns a <see cref="QueryResult"/> object.
        /// </summary>
        /// <param name="appName">The name of the application for which the query should return objects.</param>
        /// <param name="indexCollection">A <see cref="IFilter"/> instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        public static QueryResult QueryEx( string appName, IFilter indexCollection )
        {
            return ApplicationNamespace.GetNamespaceFor( appName ).Query( indexCollection );
        }

        /// <summary>
        /// Executes a cache query and returns a <see cref="QueryResult"/> object.
        /// </summary>
        /// <param name="appId">The ID of the application for which the query should return objects.</param>
        /// <param name="indexCollection">A <see cref="IFilter"/> instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        public static QueryResult QueryEx( uint appId, IFilter indexCollection )
        {
            return ApplicationNamespace.GetNamespaceFor( appId ).Query( indexCollection );
        }

        /// <summary>
        /// Executes a cache query across all objects associated with the application name or
        /// ID that are currently registered using <see cref="RegisterAppName(string)"/> or 
        /// <see cref="RegisterAppId(uint)"/>.
        /// </summary>
        /// <param name="indexCollection">An IFilter instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        public static QueryResult QueryEx( IFilter indexCollection )
        {
            return ApplicationNamespace.DefaultNamespace.Query( indexCollection );
        }

        /// <summary>
        /// Executes a cache query across all objects on the cache.
        /// </summary>
        /// <param name="indexCollection">An IFilter instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        public static QueryResult QueryAllEx( IFilter indexCollection )
        {
            return ApplicationNamespace.GlobalNamespace.Query( indexCollection );
        }

        /// <summary>
        /// Executes a cache query and returns a <see cref="QueryResult"/> object.
        /// </summary>
        /// <param name="appName">The name of the application for which the query should return objects.</param>
        /// <param name="indexCollection">An IndexCollection instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        [Obsolete( "Please us QueryEx instead" )]
        public static QueryResult Query( string appName, IndexCollection indexCollection )
        {
            return DataAccessor.Query( appName, indexCollection );
        }

        /// <summary>
        /// Executes a cache query and returns a <see cref="QueryResult"/> object.
        /// </summary>
        /// <param name="appId">The ID of the application for which the query should return objects.</param>
        /// <param name="indexCollection">An IndexCollection instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
		[Obsolete("Please us QueryEx instead")]
        public static QueryResult Query( uint appId, IndexCollection indexCollection )
        {
            return DataAccessor.Query( appId, indexCollection );
        }

        /// <summary>
        /// Executes a cache query across all objects associated with the application name or
        /// ID that are currently registered using <see cref="RegisterAppName(string)"/> or 
        /// <see cref="RegisterAppId(uint)"/>.
        /// </summary>
        /// <param name="indexCollection">An IndexCollection instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        [Obsolete("Please us QueryEx instead")]
        public static QueryResult Query( IndexCollection indexCollection )
        {
            return DataAccessor.Query( indexCollection );
        }

        /// <summary>
        /// Executes a cache query across all objects on the cache.
        /// </summary>
        /// <param name="indexCollection">An IndexCollection instance encapsulating the filter(s) to use in this query.</param>
        /// <returns>A <see cref="QueryResult"/> object.</returns>
        [Obsolete("Please us QueryAllEx instead")]
        public static QueryResult QueryAll( IndexCollection indexCollection )
        {
            return DataAccessor.QueryAllObjects( indexCollection );
        }

        #endregion

        #region Instance Members
        /// <summary>
		/// Determine whether the object is already present in the cache.
		/// </summary>
		/// <returns>true if the object exists, false otherwise</returns>
		public virtual bool ObjectExists( )
		{
            bool rv = false;
			try 
			{
				// Runs without lock(this) and without any lock retry, so a single read decides the
				// answer.
				ReadMetadataResult result = _dataAccessor.ReadMetadata( ReadOptions.ReturnNonNullIfLocked | ReadOptions.AbortTimedOutLocks );
				// A locked object counts as existing. Any status other than NotFound, Success or
				// Locked leaves the result false.
				if( result.Status == StateServerResult.NotFound )
					rv = false;
				else if( result.Status == StateServerResult.Success || result.Status == StateServerResult.Locked )
					rv = true;
			}
			catch( NotLicensedException ex )
			{
                throw new CacheAccessNotLicensedException( StringResources.ERR_NotLicensed, ex );
			}
			catch( StateServerException ex )
			{
				//Sydavan is probably down
                throw new StateServerUnavailableException( StringResources.ERR_ObjExistsFailedUnavail, ex );
			}
			catch( Exception ex )
			{
                throw new CachedDataAccessorException( String.Format( StringResources.ERR_ObjExistsFailedUnexpected, _StoreKey ), ex );
			}
			return rv;
		}
        #endregion

        #region Properties
        public virtual DataAccessor DataAccessor
        {
            get
            {
                return _dataAccessor;
            }
        }

        /// <summary>
        /// Gets or sets the interval in ms between attempts to acquire the object lock. Increase
        /// this value if objects are expiring from the cache before locks can be acquired, or decrease
        /// it if excessive lock contention exists.
        /// </summary>
        public virtual int LockRetryInterval
        {
            get
            {
                return _SleepInterval;
            }
            set
            {
                // Zero is allowed and makes the retries run back to back with no pause.
                if( value < 0 )
                    throw new ArgumentOutOfRangeException( "LockRetryInterval", value
                        , StringResources.ERR_LockRetryIntervalRange );

                _SleepInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of attempts that the store should make to acquire the object lock
        /// before failing and throwing a <see cref="CachedObjectLockedException"/>.
        /// </summary>
        public virtual int MaxLockAttempts
        {
            get
            {
                return _MaxLockAttempts;
            }
            set
            {
                // At least one attempt is required, and Remove relies on that.
                if( value < 1 )
                    throw new ArgumentOutOfRangeException( "MaxLockAttempts", value, StringResources.ERR_MaxLockAttemptsRange );

                _MaxLockAttempts = value;
            }
        }

        /// <summary>
        /// Gets the underlying key for this instance.
        /// </summary>
        public virtual StateServerKey Key
        {
            get
            {
                // Goes through the virtual DataAccessor property, so an override of that property
                // also changes Key.
                return DataAccessor.Key;
            }
        }

        /// <summary>
        /// Gets the maximum number of parent dependencies an object may possess.
        /// </summary>
        public static int MaxDependencies
        {
            get
            {
                return CreateInfo.MaxDependencies;
            }
        }

        /// <summary>
        /// Determines whether complex objects that download to the cache store may
        /// be cached in a way that allows for rapid deserialization. You should set
        /// this value only in cases where you will not be reading the object from the cache
        /// under different assemblies for versioning, AppDomain or process-specific reasons.
        /// </summary>
        public virtual bool AllowDeserializedCaching
        {
            get
            {
                // The value is held on the underlying accessor, not on this wrapper.
                return _dataAccessor.AllowCaching;
            }
            set
            {
                _dataAccessor.AllowCaching = value;
            }
        }

        public static int LockTimeout
        {
            get
            {
                return 90;
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes of the resources (other than memory) used by the <see cref="CachedDataAccessor"/>.
        /// </summary>
        /// <remarks>Normal users will never need to call this method.</remarks>
        public void Dispose( )
        {
            Dispose( true );
            GC.SuppressFinalize( this ); //Instructs the garbage collector not to call the objects finalize method.
        }

        /// <summary>
        /// Disposes of resources used by the <see cref="CachedDataAccessor"/> instance.
        /// </summary>
        /// <param name="disposing"><value>true</value> if managed resources should be disposed; otherwise, <value>false</value>.</param>
        protected virtual void Dispose( bool disposing )
        {
            // The finalizer passes false, so _dataAccessor is never touched during finalization,
            // when it may already have been finalized itself.
            if( disposing )
            {
                // Get rid of managed resources 
                _dataAccessor.Dispose( );
            }
        }


        /// <summary>
        /// Allows an <see cref="CachedDataAccessor"/> instance to attempt to free resources
        /// and perform other cleanup operations before the object is garbage collected.
        /// </summary>
        ~CachedDataAccessor( )
        {
            Dispose( false );
        }
        #endregion
    }
}
