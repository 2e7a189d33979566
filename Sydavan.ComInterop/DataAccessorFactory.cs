/*
 * A COM-creatable factory that builds a ComDataAccessor from a session id, a Guid, or an app id
 * plus key bytes. It hands each accessor back inside a DisposeOnReleaseWrapper, returned as
 * IDataAccessor. Its remaining members forward to static members of DataAccessor and
 * StateServerKey, casting unsigned app ids to int for the COM interface.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using Sydavan.Client;

namespace Sydavan.ComInterop 
{
    /// <summary>
    /// This class is publicly instantiated by a client; it is a factory for classes implementing an @see IDataAccessor interface.
    /// The client passes in parameters for identifying a state item, when creating a data accessor to that item.
    /// The returned data accessor (a wrapper to the native sydavan data accessor) exposes methods typical to a traditional anonymous SOA.
    /// </summary>
    [Guid("ee79763c-da2a-4982-a835-6c3aecb10015"),
     ProgId("Sydavan.ComInterop.DataAccessorFactory"),
     ComVisible(true)
    ]

    public class DataAccessorFactory : MarshalByRefObject, IDataAccessorFactory
    {
        /// <summary>
        /// This reads and writes a static on DataAccessor, so a change made through any factory
        /// instance applies to every accessor in the process.
        /// </summary>
        public int ConcurrentRequests
        {
            get { return DataAccessor.ConcurrentRequests;  }
            set { DataAccessor.ConcurrentRequests = value; }
        }

        public int InfiniteTimeout
        {
            get { return DataAccessor.InfiniteTimeout; }
        }

        public int DefaultAppId
        {
            get { return (int) StateServerKey.DefaultAppId; }
        } 

        public int AppNameToId(string appName)
        {
            return (int) StateServerKey.AppNameToId(appName);
        }   

        public IDataAccessor GetDataAccessorForSessionID(string sessionId)
        {
            return Wrap(new ComDataAccessor(sessionId));
        }

        public IDataAccessor GetDataAccessorForGuid(Guid uniqueIdentifier)
        {
            return Wrap(new ComDataAccessor(uniqueIdentifier));
        }

        public IDataAccessor GetDataAccessor(int appId, [In] ref byte[] key, string viewableKey )
        {
            return Wrap(new ComDataAccessor(appId, key, viewableKey));
        }

        public IDataAccessor GetDataAccessorForVariantKey(int appId, Object key, string viewableKey)
        {
            if( key == null )
                throw new ArgumentNullException("key", "key must not be null");
            // Script clients pass keys as VARIANT arrays, so the type, rank and element type are
            // checked here before any conversion.
            if( !key.GetType().IsArray )
                throw new ArgumentException("key must be an array", "key");
            Array keyArray = (Array)key;
            if( keyArray.Rank > 1 )
                throw new ArgumentException("key must be a single-dimensioned array", "key");
            if (keyArray.GetType().GetElementType() == typeof(byte))
            {
                return Wrap(new ComDataAccessor(appId, (byte[])key, viewableKey));
            }    
            else
            {
                // For arrays of other types, each element is converted on its own. For example {1,
                // 300} fails at index 1, because Convert.ToByte throws on 300, and an empty array
                // gives an empty key.
                byte[] bytes = new byte[keyArray.Length];
                for (int i = 0; i < bytes.Length; ++i)
                {
                    try
                    {
                        bytes[i] = Convert.ToByte(keyArray.GetValue(i));
                    }
                    catch (Exception e)
                    {
                        throw new ArgumentException("Invalid key: couldn't convert index " + i + " of array to an unsiged byte: " + e.Message, "key");
                    }
                }
                return Wrap(new ComDataAccessor(appId, bytes, viewableKey));
            }
        }

        private static Guid disposeOnReleaseIid = new Guid( "{c9d3bfaa-2f89-4301-b201-3c310e6f1162}" );

        /// <summary>
        /// The wrapper gets the accessor as its delegate, and the accessor keeps a reference to the
        /// wrapper. ComDataAccessor releases that reference itself on its first Read, Create,
        /// Update or lock call.
        /// </summary>
        private static IDataAccessor Wrap( ComDataAccessor dataAccessor )
        {
            object disposeOnReleaseWrapper = new DisposeOnReleaseWrapper();
            ((IDelegatingClient)disposeOnReleaseWrapper).SetDelegate(dataAccessor);
            dataAccessor.DisposeOnReleaseWrapper = disposeOnReleaseWrapper;
            return (IDataAccessor)disposeOnReleaseWrapper;
        }
    }
}
