/*
 * Looks up localized message strings by name through one ResourceManager that is created lazily
 * and shared by every caller. On first access, under a lock, the manager is checked against each
 * public static property of this class. An exception is thrown unless every property name has a
 * string resource, and only after that check is the manager published. Each ERR_ property then
 * returns the resource string whose name matches the property name exactly.
 */
namespace Sydavan.Client {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class StringResources {
        
        /// <summary>
        /// Null until the first validation succeeds; if validation throws, it stays null, so the
        /// next access builds and checks a new manager again.
        /// </summary>
        private static global::System.Resources.ResourceManager _resMgr;

        /// <summary>
        /// Uses double-checked locking: the outer null test lets later callers skip the lock, and
        /// the inner test stops two threads that both saw null from each building and publishing a
        /// manager.
        /// </summary>
        private static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (_resMgr == null) {
                    global::System.Resources.ResourceManager localMgr;
                    // The lock is taken on the Type object, so any other code that locks
                    // typeof(StringResources) waits on the same monitor.
                    lock (typeof(StringResources)) {
                        if (_resMgr == null) {
                            // This Type overload takes the resource base name from the type's full
                            // name and loads resources from the type's assembly.
                            localMgr = new global::System.Resources.ResourceManager(typeof(StringResources));

                            // if the assembly was built without string resources, detect this
                            // and throw an exception.
                            foreach (global::System.Reflection.PropertyInfo propinfo in typeof(StringResources).GetProperties(global::System.Reflection.BindingFlags.Static | global::System.Reflection.BindingFlags.Public)) {
                                // The loop covers only public static properties, so the private
                                // ResourceManager property is skipped. GetString returns null when
                                // no resource has that name; for example, a missing
                                // ERR_NotLicensed entry throws an exception naming ERR_NotLicensed
                                // before any string is returned.
                                if (localMgr.GetString(propinfo.Name) == null) {
                                    throw new global::System.ApplicationException("Internal application inconsistency: no resource definition for " + propinfo.Name);
                                }
                            }

                            // The barrier keeps the manager's construction and validation from
                            // being reordered after this assignment, so threads that read _resMgr
                            // at the outer null test without the lock see a fully set-up object.
                            System.Threading.Thread.MemoryBarrier();
                            _resMgr = localMgr;
                        }
                    }
                }

                return _resMgr;
            }
        }

        /// <summary>
        /// Uses the current thread's UI culture. A name with no resource yields null rather than an
        /// exception, since only property names are checked up front.
        /// </summary>
        internal static global::System.String GetString(global::System.String resourceName) {
            return ResourceManager.GetString(resourceName);
        }

        /// <summary>
        /// Each property passes its own name as the resource key; the startup check compares
        /// against property names, so the two must stay identical.
        /// </summary>
        public static string ERR_RetrieveFailedSydavanUnavail {
            get { return GetString("ERR_RetrieveFailedSydavanUnavail"); }
        }
        
        public static string ERR_TooManyParents {
            get {return GetString("ERR_TooManyParents");}
        }

        public static string ERR_ObjLockedOnRetrieve {
            get { return GetString("ERR_ObjLockedOnRetrieve"); }
        }

        public static string ERR_LockFailedSydavanUnavail {
            get { return GetString("ERR_LockFailedSydavanUnavail"); }
        }

        public static string ERR_LockRetryIntervalRange {
            get { return GetString("ERR_LockRetryIntervalRange"); }
        }

        public static string ERR_UpdateFailedNotFound {
            get {return GetString("ERR_UpdateFailedNotFound");}
        }

        public static string ERR_BadDependencyKey {
            get {return GetString("ERR_BadDependencyKey");}
        }

        public static string ERR_ReleaseFailedUnavail {
            get {return GetString("ERR_ReleaseFailedUnavail");}
        }

        public static string ERR_ObjExistsFailedUnexpected {
            get {return GetString("ERR_ObjExistsFailedUnexpected");}
        }

        public static string ERR_LockFailedUnexpected {
            get {return GetString("ERR_LockFailedUnexpected");}
        }

        public static string ERR_ReleaseFailedUnexpected {
            get {return GetString("ERR_ReleaseFailedUnexpected");}
        }

        public static string ERR_MaxLockAttemptsRange {
            get {return GetString("ERR_MaxLockAttemptsRange");}
        }

        public static string ERR_AddFailedAlreadyExists {
            get {return GetString("ERR_AddFailedAlreadyExists");}
        }

        public static string ERR_LockFailedNotFound {
            get {return GetString("ERR_LockFailedNotFound");}
        }

        public static string ERR_InvalidByteArrayKey {
            get {return GetString("ERR_InvalidByteArrayKey");}
        }

        public static string ERR_ClearFailedUnavail {
            get {return GetString("ERR_ClearFailedUnavail");}
        }

        public static string ERR_AddFailedUnexpected {
            get {return GetString("ERR_AddFailedUnexpected");}
        }

        public static string ERR_UpdateFailedUnexpected {
            get {return GetString("ERR_UpdateFailedUnexpected");}
        }

        public static string ERR_InvalidAppName {
            get {return GetString("ERR_InvalidAppName");}
        }

        public static string ERR_UnexpectedResult {
            get {return GetString("ERR_UnexpectedResult");}
        }

        public static string ERR_AddFailedSydavanUnavail {
            get {return GetString("ERR_AddFailedSydavanUnavail");}
        }

        public static string ERR_ZeroLengthStringKey {
            get {return GetString("ERR_ZeroLengthStringKey");}
        }

        public static string ERR_RetrieveFailedNotFound {
            get {return GetString("ERR_RetrieveFailedNotFound");}
        }

        public static string ERR_RemoveFailedUnexpected {
            get {return GetString("ERR_RemoveFailedUnexpected");}
        }

        public static string ERR_ObjAlreadyLocked {
            get {return GetString("ERR_ObjAlreadyLocked");}
        }

        public static string ERR_ObjExistsFailedUnavail {
            get {return GetString("ERR_ObjExistsFailedUnavail");}
        }

        public static string ERR_ClearFailedUnexpected {
            get {return GetString("ERR_ClearFailedUnexpected");}
        }

        public static string ERR_InvalidAppId {
            get {return GetString("ERR_InvalidAppId");}
        }

        public static string ERR_RemoveFailedSydavanUnavail {
            get { return GetString("ERR_RemoveFailedSydavanUnavail"); }
        }

        public static string ERR_RemoveFailedLockLost {
            get { return GetString("ERR_RemoveFailedLockLost"); }
        }

        public static string ERR_CantUseSessionKey {
            get { return GetString("ERR_CantUseSessionKey"); }
        }

        public static string ERR_UpdateFailedNotLocked {
            get { return GetString("ERR_UpdateFailedNotLocked"); }
        }

        public static string ERR_NullDependency {
            get {return GetString("ERR_NullDependency");}
        }

        public static string ERR_RetrieveFailedUnexpected {
            get {return GetString("ERR_RetrieveFailedUnexpected");}
        }

        public static string ERR_UpdateFailedLockLost {
            get {return GetString("ERR_UpdateFailedLockLost");}
        }

        public static string ERR_LockFailedUnexpectedResult {
            get {return GetString("ERR_LockFailedUnexpectedResult");}
        }

        public static string ERR_UpdateFailedSydavanUnavail {
            get {return GetString("ERR_UpdateFailedSydavanUnavail");}
        }

        public static string ERR_AddFailedMaxRetries {
            get {return GetString("ERR_AddFailedMaxRetries");}
        }

        /// <summary>
        /// Any public static property added here joins the startup check, so its resource entry
        /// must exist or the first lookup of any string throws.
        /// </summary>
        public static string ERR_NotLicensed {
            get {return GetString("ERR_NotLicensed");}
        }
    }
}
