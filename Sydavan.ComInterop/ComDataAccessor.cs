using System;
using System.Runtime.InteropServices;
using Sydavan.Client;

namespace Sydavan.ComInterop
{
    /// <summary>
    /// Accessor handed to COM clients through a DisposeOnReleaseWrapper; every entry point drops
    /// this object's own reference to that wrapper before doing work.
    /// </summary>
    internal class ComDataAccessor: DataAccessor, IDataAccessor, IDisposable, IDisposeOnRelease
    {
        /// <summary>
        /// Holds the wrapper only until the first call below; null afterwards, so the release
        /// happens at most once.
        /// </summary>
        private object _comWrapper;

        internal ComDataAccessor(string sessionId) : base(sessionId) {}

        internal ComDataAccessor(Guid uniqueIdentifier) : base(uniqueIdentifier) { }

        /// <summary>
        /// The COM appId arrives signed and is cast to uint for the key, so a negative appId maps
        /// to a large unsigned value.
        /// </summary>
        internal ComDataAccessor( int appId, byte[] key, string viewableKey )
             : base( new StateServerKey((uint)appId, key, viewableKey) )
        {}

        // it seems that with COM, when you wrap the data accessor in a DisposeOnReleaseWrapper and
        // return the wrapper to the client,
        // and the client stores the return value and later releases it, when the client releases the
        // return value from the accessor, the accessor may first try to dipose itself (and release COM
        // resources) before the client does (for some reason, it may let the object stay alive for a while,
        // unless we do the release ourself).
        // To avoid freeing it's own allocated memory before COM frees up the resources, we'll release the
        // wrapper ourself (the ComDataAccessor will dispose itself of its resources when it's 
        // DisposeOnReleaseWrapper goes away).
        private void ReleaseWrapper() 
        { 
            // Null check keeps a second call from releasing the wrapper again.
            if( _comWrapper != null )
            {
                if( Marshal.IsComObject(_comWrapper) ) Marshal.ReleaseComObject(_comWrapper);

                // Cleared so later calls skip the release instead of releasing the same object
                // twice.
                _comWrapper = null;
            }
         }

        /// <summary>
        /// Set once by the factory right after SetDelegate, before the wrapper reaches the client.
        /// </summary>
        internal object DisposeOnReleaseWrapper { set { _comWrapper = value; } }

        public string DisplayableKey
        {
            get { return Key.ToString(); }
        }

        /// <summary>
        /// Wraps the base result so it can be returned through the COM-visible IReadResult.
        /// </summary>
        public IReadResult ReadWithOptions(ReadOptions options)
        {
            ReleaseWrapper();
            return new ComReadResult(Read(options));
        }

        /// <summary>
        /// The ref on bytes only matches the COM signature; the array is passed on unchanged.
        /// </summary>
        public void Create(int timeoutMinutes, ref byte[] bytes, int offset, int count, bool createLocked) 
        {
            ReleaseWrapper();
            base.Create(timeoutMinutes, bytes, offset, count, createLocked);
        }

        public void Update(ref byte[] bytes, int offset, int count, bool unlock)
        {
            ReleaseWrapper();
            base.Update(bytes, offset, count, unlock);
        }

        public override byte[] Read()
        {
            ReleaseWrapper();
            return base.Read();
        }

        /// <summary>
        /// Releases the wrapper first, like the other overrides, so the client's release ends the
        /// wrapper's life.
        /// </summary>
        public override StateServerResult AcquireOrUpdateLock(bool throwOnError)
        {
            ReleaseWrapper();
            return base.AcquireOrUpdateLock(throwOnError);
        }
    }
}
