// Stand-in for the native DisposeOnReleaseWrapper COM coclass (there is no COM here): a managed class
// that implements IDelegatingClient and IDataAccessor by forwarding every call to the accessor it is given.
// Compiled into Sydavan.ComInterop (see SydavanComInterop.csproj).
using Sydavan.Client;

namespace Sydavan.ComInterop
{
    public class DisposeOnReleaseWrapper : IDelegatingClient, IDataAccessor
    {
        private IDataAccessor _delegate;

        public void SetDelegate(IDataAccessor dataAccessor) { _delegate = dataAccessor; }

        public string DisplayableKey { get { return _delegate.DisplayableKey; } }

        public void Create(int timeoutMinutes, ref byte[] bytes, int offset, int count, bool createLocked)
        {
            _delegate.Create(timeoutMinutes, ref bytes, offset, count, createLocked);
        }

        public byte[] Read() { return _delegate.Read(); }

        public IReadResult ReadWithOptions(ReadOptions options) { return _delegate.ReadWithOptions(options); }

        public void Update(ref byte[] bytes, int offset, int count, bool unlock)
        {
            _delegate.Update(ref bytes, offset, count, unlock);
        }

        public void Delete() { _delegate.Delete(); }

        public bool LockWhenReading
        {
            get { return _delegate.LockWhenReading; }
            set { _delegate.LockWhenReading = value; }
        }

        public bool IsLocked { get { return _delegate.IsLocked; } }

        public StateServerResult AcquireOrUpdateLock(bool throwOnError) { return _delegate.AcquireOrUpdateLock(throwOnError); }

        public void ReleaseLock() { _delegate.ReleaseLock(); }
    }
}
