/*
 * Supplies the console's user-visible text from the embedded resources tied to this class, through
 * one static property per resource key. Each property calls GetString with its own name, which
 * goes through a ResourceManager built lazily on first use. Building that manager once, under a
 * lock, also checks that each public static property has a matching resource. As a result, the
 * first lookup throws if any entry is missing, instead of a lookup returning null later. Lookups
 * use the calling thread's current UI culture, because no culture is passed to ResourceManager.
 */
using System.Resources;
using System.Threading;

namespace Sydavan.Console
{   
	/// <summary>
	/// A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal class StringResources 
	{
		/// <summary>
		/// This is double-checked lazy initialisation. The unlocked null test keeps later reads
		/// free of the lock, and the second test inside the lock stops two threads that both saw
		/// null from each building a manager.
		/// </summary>
		private static ResourceManager ResourceManager {
			get {
				if ( _resMgr == null ) 
				{
					// The lock is taken on the type object, so any other code that locks
					// typeof(StringResources) competes with this initialisation.
					lock (typeof(StringResources)) 
					{
						if (_resMgr == null) {
							System.Resources.ResourceManager temp = new System.Resources.ResourceManager(typeof(StringResources));
							// Reflection picks up the public static properties, which are the
							// string accessors below; the private ResourceManager property is
							// excluded. A property named ERR_FOO is checked by looking up the
							// resource key ERR_FOO.
							foreach ( System.Reflection.PropertyInfo resource in 
									typeof (StringResources).GetProperties ( 
									System.Reflection.BindingFlags.Static 
									| 
									System.Reflection.BindingFlags.Public ) ) 
							{
								if ( temp.GetString ( resource.Name ) == null ) 
								{
									// Throwing before _resMgr is assigned leaves it null, so each
									// later access repeats the check and throws again rather than
									// handing out a manager with gaps.
									throw new System.ApplicationException ( "Internal application inconsistency: no resource definition for " + resource.Name ) ;
								}
							}
							// The barrier keeps the manager's construction from being reordered
							// after the assignment below, so a thread taking the unlocked path
							// never sees a half-built object.
							Thread.MemoryBarrier ( ) ;
							_resMgr = temp ;
						}					
					}
				}
				return _resMgr;
			}
		}
	
		internal static string GetString ( string resourceName ) 
		{
			// Returns the value the manager finds for the key in the current UI culture, falling
			// back to the neutral resources. An unknown key gives null.
			return ResourceManager.GetString ( resourceName ) ;
		}
		
		/// <summary>
		/// Stays null until a first lookup has built the manager and found every key present.
		/// </summary>
		private static System.Resources.ResourceManager _resMgr ;
		/// <summary>
		/// Each accessor passes its own name as the key. Renaming a property without renaming its
		/// resource makes the startup check throw.
		/// </summary>
		public static string ERR_CANT_LAUNCH_HELP {
			get {
				return GetString ( "ERR_CANT_LAUNCH_HELP" ) ;
			}
		}
		public static string ERR_CANT_CONNECT_REMOTE_GENERIC {
			get {
				return GetString ( "ERR_CANT_CONNECT_REMOTE_GENERIC" ) ;
			}
		}
		public static string ERR_CANT_EMAIL {
			get {
				return GetString ( "ERR_CANT_EMAIL" ) ;
			}
		}
		public static string ABOUT_BOX_TEXT {
			get {
				return GetString ( "ABOUT_BOX_TEXT" ) ;
			}
		}
		public static string PROMPT_FOR_REMCLIENT_CONFIG {
			get {
				return GetString ( "PROMPT_FOR_REMCLIENT_CONFIG" ) ;
			}
		}
		public static string ERR_NO_LOCAL_HOST {
			get {
				return GetString ( "ERR_NO_LOCAL_HOST" ) ;
			}
		}
		public static string RESTART_LOCAL_HOST_WARNING {
			get {
				return GetString ( "RESTART_LOCAL_HOST_WARNING" ) ;
			}
		}
		public static string ERR_HOST_NO_LONGER_INACTIVE {
			get {
				return GetString ( "ERR_HOST_NO_LONGER_INACTIVE" ) ;
			}
		}
		public static string NO_LICENSE_EXPIRATION {
			get {
				return GetString ( "NO_LICENSE_EXPIRATION" ) ;
			}
		}
		public static string ERR_INVALID_PORT {
			get {
				return GetString ( "ERR_INVALID_PORT" ) ;
			}
		}
		public static string STATUS_AUTO_REFRESH_ENABLED {
			get {
				return GetString ( "STATUS_AUTO_REFRESH_ENABLED" ) ;
			}
		}
		public static string ERR_DISCOVERY_IP_ALL_ZEROS {
			get {
				return GetString ( "ERR_DISCOVERY_IP_ALL_ZEROS" ) ;
			}
		}
		public static string CHANGES_REQUIRE_RESTART {
			get {
				return GetString ( "CHANGES_REQUIRE_RESTART" ) ;
			}
		}
		public static string ERR_INVALID_SUBNET {
			get {
				return GetString ( "ERR_INVALID_SUBNET" ) ;
			}
		}
		public static string ERR_DUPLICATE_GATEWAY_ACROSS_STORES {
			get {
				return GetString ( "ERR_DUPLICATE_GATEWAY_ACROSS_STORES" ) ;
			}
		}
		public static string ERR_CANT_CONNECT_REMOTE {
			get {
				return GetString ( "ERR_CANT_CONNECT_REMOTE" ) ;
			}
		}
		public static string LOCAL_TAG {
			get {
				return GetString ( "LOCAL_TAG" ) ;
			}
		}
		public static string ERR_INVALID_MEMORY {
			get {
				return GetString ( "ERR_INVALID_MEMORY" ) ;
			}
		}
		public static string ERR_INVALID_LICENSE_KEY {
			get {
				return GetString ( "ERR_INVALID_LICENSE_KEY" ) ;
			}
		}
		public static string ERR_HOST_IP_ON_SAME_SUBNET {
			get {
				return GetString ( "ERR_HOST_IP_ON_SAME_SUBNET" ) ;
			}
		}
		public static string MAIN_WINDOW_TITLE {
			get {
				return GetString ( "MAIN_WINDOW_TITLE" ) ;
			}
		}
		public static string TEST_STORE_SUCCEEDED {
			get {
				return GetString ( "TEST_STORE_SUCCEEDED" ) ;
			}
		}
		public static string STATUS_AUTO_REFRESH_DISABLED {
			get {
				return GetString ( "STATUS_AUTO_REFRESH_DISABLED" ) ;
			}
		}
		public static string ERR_CANT_WRITE_REMOTE_INFO {
			get {
				return GetString ( "ERR_CANT_WRITE_REMOTE_INFO" ) ;
			}
		}
		public static string STORE_TITLE {
			get {
				return GetString ( "STORE_TITLE" ) ;
			}
		}
		public static string ERR_GATEWAY_PORT_IN_USE {
			get {
				return GetString ( "ERR_GATEWAY_PORT_IN_USE" ) ;
			}
		}
		public static string MNU_LEAVE_STORE {
			get {
				return GetString ( "MNU_LEAVE_STORE" ) ;
			}
		}
		public static string ERR_HOST_IP_NOT_DEFAULT_ON_SUBNET {
			get {
				return GetString ( "ERR_HOST_IP_NOT_DEFAULT_ON_SUBNET" ) ;
			}
		}
		public static string ERR_CANT_CONNECT_REMOTE_IP {
			get {
				return GetString ( "ERR_CANT_CONNECT_REMOTE_IP" ) ;
			}
		}
		public static string PROMPT_FOR_CONFIG {
			get {
				return GetString ( "PROMPT_FOR_CONFIG" ) ;
			}
		}
		public static string ERR_BAD_MAINTENANCE_EXPIRATION_DATE {
			get {
				return GetString ( "ERR_BAD_MAINTENANCE_EXPIRATION_DATE" ) ;
			}
		}
		public static string WARN_HOST_FOR_STATUS_TAB_UNAVAILABLE {
			get {
				return GetString ( "WARN_HOST_FOR_STATUS_TAB_UNAVAILABLE" ) ;
			}
		}
		public static string ERR_SUBMASK_ALL_ZEROS {
			get {
				return GetString ( "ERR_SUBMASK_ALL_ZEROS" ) ;
			}
		}
		public static string MNU_JOIN_STORE {
			get {
				return GetString ( "MNU_JOIN_STORE" ) ;
			}
		}
		public static string WARN_HOST_FOR_UNMODIFIED_CONFIG_TAB_UNAVAILABLE {
			get {
				return GetString ( "WARN_HOST_FOR_UNMODIFIED_CONFIG_TAB_UNAVAILABLE" ) ;
			}
		}
		public static string ERR_NETWORK_INTERFACE_NOT_FOUND {
			get {
				return GetString ( "ERR_NETWORK_INTERFACE_NOT_FOUND" ) ;
			}
		}
		public static string ERR_NO_HOST_INTERFACE_SELECTED {
			get {
				return GetString ( "ERR_NO_HOST_INTERFACE_SELECTED" ) ;
			}
		}
		public static string ERR_INVALID_REMOTE_STORE_NAME {
			get {
				return GetString ( "ERR_INVALID_REMOTE_STORE_NAME" ) ;
			}
		}
		public static string ERR_UNHANDLED_EXCEPTION {
			get {
				return GetString ( "ERR_UNHANDLED_EXCEPTION" ) ;
			}
		}
		public static string ERR_BAD_LICENSE_EXPIRATION_DATE {
			get {
				return GetString ( "ERR_BAD_LICENSE_EXPIRATION_DATE" ) ;
			}
		}
		public static string ERR_NOT_ADMIN {
			get {
				return GetString ( "ERR_NOT_ADMIN" ) ;
			}
		}
		public static string ERR_VAL_NO_SUBNET_FOUND {
			get {
				return GetString ( "ERR_VAL_NO_SUBNET_FOUND" ) ;
			}
		}
		public static string WARN_LOCAL_ONLY {
			get {
				return GetString ( "WARN_LOCAL_ONLY" ) ;
			}
		}
		public static string ERR_DUPLICATE_GATEWAY {
			get {
				return GetString ( "ERR_DUPLICATE_GATEWAY" ) ;
			}
		}
		public static string WARN_TEST_REMOTE_STORE_FAILED {
			get {
				return GetString ( "WARN_TEST_REMOTE_STORE_FAILED" ) ;
			}
		}
		public static string ERR_TOO_MANY_GATEWAYS {
			get {
				return GetString ( "ERR_TOO_MANY_GATEWAYS" ) ;
			}
		}
		public static string ERR_CANT_CONNECT_LOCAL {
			get {
				return GetString ( "ERR_CANT_CONNECT_LOCAL" ) ;
			}
		}
		public static string PROMPT_FOR_CLEAR {
			get {
				return GetString ( "PROMPT_FOR_CLEAR" ) ;
			}
		}
		public static string STATUS_CANT_CONNECT_LOCAL {
			get {
				return GetString ( "STATUS_CANT_CONNECT_LOCAL" ) ;
			}
		}
		public static string WARN_HOST_FOR_MODIFIED_CONFIG_TAB_UNAVAILABLE {
			get {
				return GetString ( "WARN_HOST_FOR_MODIFIED_CONFIG_TAB_UNAVAILABLE" ) ;
			}
		}
		public static string ERR_PORTS_MUST_BE_DIFFERENT {
			get {
				return GetString ( "ERR_PORTS_MUST_BE_DIFFERENT" ) ;
			}
		}
		public static string TEST_REMOTE_STORE_SUCCEEDED {
			get {
				return GetString ( "TEST_REMOTE_STORE_SUCCEEDED" ) ;
			}
		}
		public static string PROMPT_FOR_RESTART_ALL {
			get {
				return GetString ( "PROMPT_FOR_RESTART_ALL" ) ;
			}
		}
		public static string COPYRIGHT_PROTECTION_WARNING {
			get {
				return GetString ( "COPYRIGHT_PROTECTION_WARNING" ) ;
			}
		}
		public static string PROMPT_FOR_LEAVE_ALL {
			get {
				return GetString ( "PROMPT_FOR_LEAVE_ALL" ) ;
			}
		}
		public static string PROMPT_FOR_REMOVE_REMOTE {
			get {
				return GetString ( "PROMPT_FOR_REMOVE_REMOTE" ) ;
			}
		}
		public static string CANNOT_CONNECT_TO_SERVICE {
			get {
				return GetString ( "CANNOT_CONNECT_TO_SERVICE" ) ;
			}
		}
		public static string ERR_INVALID_IP_ADDRESS {
			get {
				return GetString ( "ERR_INVALID_IP_ADDRESS" ) ;
			}
		}
		public static string NO_MAINTENANCE_EXPIRATION {
			get {
				return GetString ( "NO_MAINTENANCE_EXPIRATION" ) ;
			}
		}
		public static string ERR_CANT_RETRIEVE_HOST_INFO {
			get {
				return GetString ( "ERR_CANT_RETRIEVE_HOST_INFO" ) ;
			}
		}
		public static string ERR_INTERNAL_ERROR {
			get {
				return GetString ( "ERR_INTERNAL_ERROR" ) ;
			}
		}
		public static string ERR_COULDNT_START_STATE_SERVER {
			get {
				return GetString ( "ERR_COULDNT_START_STATE_SERVER" ) ;
			}
		}
		public static string ERR_VAL_BAD_NET_INTERFACE {
			get {
				return GetString ( "ERR_VAL_BAD_NET_INTERFACE" ) ;
			}
		}
		public static string ERR_TOO_MANY_REMSTORES {
			get {
				return GetString ( "ERR_TOO_MANY_REMSTORES" ) ;
			}
		}
		public static string ERR_NO_BACKUP_PATH {
			get {
				return GetString ( "ERR_NO_BACKUP_PATH" ) ;
			}
		}
		public static string WARN_BACKUP_RUNNING {
			get {
				return GetString ( "WARN_BACKUP_RUNNING" ) ;
			}
		}
		public static string ERR_NO_RESTORE_ID {
			get {
				return GetString ( "ERR_NO_RESTORE_ID" ) ;
			}
		}
		/// <summary>
		/// A new accessor written in this pattern is covered by the reflection check automatically,
		/// with no further registration.
		/// </summary>
		public static string ERR_CANT_GET_APP_NAMES {
			get {
				return GetString ( "ERR_CANT_GET_APP_NAMES" ) ;
			}
		}
	}
}
