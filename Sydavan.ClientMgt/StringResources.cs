using Microsoft.Win32;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Maps the string resources to file level enumerations. It allows a single
	/// reference to string resources in the managed client.
	/// </summary>
	internal class StringResources
	{
		/// <summary>
		/// Main entry point for resource manager
		/// </summary>
		static private System.Resources.ResourceManager ResourceManager
		{
			// Creates the resource manager lazily on first use and then reuses it for every string
			// lookup.
			get
			{
				// The unlocked check avoids taking the lock on every lookup once the manager
				// exists.
				if( _resMgr == null )
				{
					// Locks on the type object so that two threads reaching this point together
					// create only one manager.
					System.Threading.Monitor.Enter(typeof(StringResources));
					try
					{
						// Checked again under the lock because another thread may have created the
						// manager while this one waited.
						if( _resMgr == null )
						{
							// The base name must match the embedded resource name in this
							// assembly; if it does not, the failure appears only when a string is
							// first looked up.
							_resMgr = new System.Resources.ResourceManager("ClientMgt.StringResources", typeof(StringResources).Assembly );
						}
					}
					finally
					{
						// Released in finally so a failure while building the manager leaves the
						// lock free for later callers.
						System.Threading.Monitor.Exit(typeof(StringResources));
					}
				}
				return _resMgr;
			}
		}

		/// <summary>
		/// Return string from specified resource
		/// </summary>
		/// <param name="resourceName">The name of the string resource.</param>
		/// <returns>The localized string.</returns>
		static public string GetString(string resourceName)
		{
			// Returns null when the name has no entry in the resources, so a message built from a
			// missing key can be null.
			return ResourceManager.GetString(resourceName);
		}

		// Static strings to retrieve resources for the managed exception

		/*
		 * Error codes for API exceptions
		 */

		/// <summary>ErrorString for ERR_BAD_DATE</summary>
		static public string ERR_BAD_DATE
		{
			get{ return GetString("ERR_BAD_DATE"); }
		}

		/// <summary>ErrorString for ERR_BAD_HOST_ID</summary>
		static public string ERR_BAD_HOST_ID
		{
			get{ return GetString("ERR_BAD_HOST_ID"); }
		}

		/// <summary>ErrorString for ERR_BAD_HOSTINFO_ARG</summary>
		static public string ERR_BAD_HOSTINFO_ARG
		{
			get{ return GetString("ERR_BAD_HOSTINFO_ARG"); }
		}

		/// <summary>ErrorString for ERR_CANT_CONNECT_LOCAL</summary>
		static public string ERR_CANT_CONNECT_LOCAL
		{
			get{ return GetString("ERR_CANT_CONNECT_LOCAL"); }
		}

		/// <summary>ErrorString for ERR_CANT_CONNECT_REMOTE</summary>
		static public string ERR_CANT_CONNECT_REMOTE
		{
			get{ return GetString("ERR_CANT_CONNECT_REMOTE"); }
		}

		/// <summary>ErrorString for ERR_CANT_CONNECT_REMOTE_IP</summary>
		static public string ERR_CANT_CONNECT_REMOTE_IP
		{
			get{ return GetString("ERR_CANT_CONNECT_REMOTE_IP"); }
		}

		/// <summary>ErrorString for ERR_CANT_CREATE</summary>
		static public string ERR_CANT_CREATE
		{
			get{ return GetString("ERR_CANT_CREATE"); }
		}

		/// <summary>ErrorString for ERR_CANT_OPEN</summary>
		static public string ERR_CANT_OPEN
		{
			get{ return GetString("ERR_CANT_OPEN"); }
		}

		/// <summary>ErrorString for ERR_COMMAND_IN_PROGRESS</summary>
		static public string ERR_COMMAND_IN_PROGRESS
		{
			get{ return GetString("ERR_COMMAND_IN_PROGRESS"); }
		}

		/// <summary>ErrorString for ERR_COULDNT_SAVE</summary>
		static public string ERR_COULDNT_SAVE
		{
			get{ return GetString("ERR_COULDNT_SAVE"); }
		}

		/// <summary>ErrorString for ERR_DUPLICATE_GATEWAY</summary>
		static public string ERR_DUPLICATE_GATEWAY
		{
			get{ return GetString("ERR_DUPLICATE_GATEWAY"); }
		}

		/// <summary>ErrorString for ERR_DUPLICATE_REMOTE_STORE_NAME</summary>
		static public string ERR_DUPLICATE_REMOTE_STORE_NAME
		{
			get{ return GetString("ERR_DUPLICATE_REMOTE_STORE_NAME"); }
		}

		/// <summary>ErrorString for ERR_GATEWAY_ALREADY_EXISTS</summary>
		static public string ERR_GATEWAY_ALREADY_EXISTS
		{
			get{ return GetString("ERR_GATEWAY_ALREADY_EXISTS"); }
		}

		/// <summary>ErrorString for ERR_HOST_ALREADY_ACTIVE_OR_JOINING</summary>
		static public string ERR_HOST_ALREADY_ACTIVE_OR_JOINING
		{
			get{ return GetString("ERR_HOST_ALREADY_ACTIVE_OR_JOINING"); }
		}

		/// <summary>ErrorString for ERR_HOST_ALREADY_INACTIVE_OR_LEAVING</summary>
		static public string ERR_HOST_ALREADY_INACTIVE_OR_LEAVING
		{
			get{ return GetString("ERR_HOST_ALREADY_INACTIVE_OR_LEAVING"); }
		}

		/// <summary>ErrorString for ERR_HOST_NOT_ACTIVE</summary>
		static public string ERR_HOST_NOT_ACTIVE
		{
			get{ return GetString("ERR_HOST_NOT_ACTIVE"); }
		}

		/// <summary>ErrorString for ERR_HOST_NOT_INACTIVE</summary>
		static public string ERR_HOST_NOT_INACTIVE
		{
			get{ return GetString("ERR_HOST_NOT_INACTIVE"); }
		}

		/// <summary>ErrorString for ERR_HostNotWritable</summary>
		static public string ERR_HostNotWritable
		{
			get{ return GetString("ERR_HostNotWritable"); }
		}

		/// <summary>ErrorString for ERR_INVALID_AUTOJOIN_PARAMETER</summary>
		static public string ERR_INVALID_AUTOJOIN_PARAMETER
		{
			get{ return GetString("ERR_INVALID_AUTOJOIN_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_FACTORY_PARAM_PARAMETER</summary>
		static public string ERR_INVALID_FACTORY_PARAM_PARAMETER
		{
			get{ return GetString("ERR_INVALID_FACTORY_PARAM_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_HOST_PARAMETERS</summary>
		static public string ERR_INVALID_HOST_PARAMETERS
		{
			get{ return GetString("ERR_INVALID_HOST_PARAMETERS"); }
		}

		/// <summary>ErrorString for ERR_INVALID_IP_ADDRESS</summary>
		static public string ERR_INVALID_IP_ADDRESS
		{
			get{ return GetString("ERR_INVALID_IP_ADDRESS"); }
		}

		/// <summary>ErrorString for ERR_INVALID_LICENSE_KEY</summary>
		static public string ERR_INVALID_LICENSE_KEY
		{
			get { return GetString("ERR_INVALID_LICENSE_KEY"); }
		}

		/// <summary>ErrorString for ERR_INVALID_LRU_THRESHOLD_PARAMETER</summary>
		static public string ERR_INVALID_LRU_THRESHOLD_PARAMETER
		{
			get{ return GetString("ERR_INVALID_LRU_THRESHOLD_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_MAX_CACHE_PARAMETER</summary>
		static public string ERR_INVALID_MAX_CACHE_PARAMETER
		{
			get{ return GetString("ERR_INVALID_MAX_CACHE_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_MAX_EVENT_RETRY_PARAMETER</summary>
		static public string ERR_INVALID_MAX_EVENT_RETRY_PARAMETER
		{
			get{ return GetString("ERR_INVALID_MAX_EVENT_RETRY_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_MEMORY</summary>
		static public string ERR_INVALID_MEMORY
		{
			get{ return GetString("ERR_INVALID_MEMORY"); }
		}

		/// <summary>ErrorString for ERR_INVALID_NET_PERF_FACTOR_PARAMETER</summary>
		static public string ERR_INVALID_NET_PERF_FACTOR_PARAMETER
		{
			get{ return GetString("ERR_INVALID_NET_PERF_FACTOR_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_INVALID_PORT</summary>
		static public string ERR_INVALID_PORT
		{
			get{ return GetString("ERR_INVALID_PORT"); }
		}

		/// <summary>ErrorString for ERR_INVALID_REMOTE_STORE_NAME</summary>
		static public string ERR_INVALID_REMOTE_STORE_NAME
		{
			get{ return GetString("ERR_INVALID_REMOTE_STORE_NAME"); }
		}

		/// <summary>ErrorString for ERR_INVALID_STORE_WEIGHT</summary>
		static public string ERR_INVALID_STORE_WEIGHT
		{
			get{ return GetString("ERR_INVALID_STORE_WEIGHT"); }
		}

		/// <summary>ErrorString for ERR_INVALID_SUBNET</summary>
		static public string ERR_INVALID_SUBNET
		{
			get{ return GetString("ERR_INVALID_SUBNET"); }
		}

		/// <summary>ErrorString for ERR_IpAddressNotDefinedForHost</summary>
		static public string ERR_IpAddressNotDefinedForHost
		{
			get{ return GetString("ERR_IpAddressNotDefinedForHost"); }
		}

		/// <summary>ErrorString for ERR_JOIN_BAD_LIC_KEY</summary>
		static public string ERR_JOIN_BAD_LIC_KEY
		{
			get{ return GetString("ERR_JOIN_BAD_LIC_KEY"); }
		}

		/// <summary>ErrorString for ERR_JOIN_BAD_PARAMS</summary>
		static public string ERR_JOIN_BAD_PARAMS
		{
			get{ return GetString("ERR_JOIN_BAD_PARAMS"); }
		}

		/// <summary>ErrorString for ERR_JOIN_BUSY</summary>
		static public string ERR_JOIN_BUSY
		{
			get{ return GetString("ERR_JOIN_BUSY"); }
		}

		/// <summary>ErrorString for ERR_JOIN_MAX_ACTIVE</summary>
		static public string ERR_JOIN_MAX_ACTIVE
		{
			get{ return GetString("ERR_JOIN_MAX_ACTIVE"); }
		}

		/// <summary>ErrorString for ERR_JOIN_NOT_INACTIVE</summary>
		static public string ERR_JOIN_NOT_INACTIVE
		{
			get{ return GetString("ERR_JOIN_NOT_INACTIVE"); }
		}

		/// <summary>ErrorString for ERR_LEAVE_BUSY</summary>
		static public string ERR_LEAVE_BUSY
		{
			get{ return GetString("ERR_LEAVE_BUSY"); }
		}

		/// <summary>ErrorString for ERR_LEAVE_NOT_ACTIVE</summary>
		static public string ERR_LEAVE_NOT_ACTIVE
		{
			get{ return GetString("ERR_LEAVE_NOT_ACTIVE"); }
		}

		/// <summary>ErrorString for ERR_LOCAL_ONLY</summary>
		static public string ERR_LOCAL_ONLY
		{
			get{ return GetString("ERR_LOCAL_ONLY"); }
		}

		/// <summary>ErrorString for ERR_MAX_MEMORY_VALUE</summary>
		static public string ERR_MAX_MEMORY_VALUE
		{
			get{ return GetString("ERR_MAX_MEMORY_VALUE"); }
		}

		/// <summary>ErrorString for ERR_NULL_DATE</summary>
		static public string ERR_NULL_DATE
		{
			get{ return GetString("ERR_NULL_DATE"); }
		}

		/// <summary>ErrorString for ERR_NULL_PARAMETER</summary>
		static public string ERR_NULL_PARAMETER
		{
			get{ return GetString("ERR_NULL_PARAMETER"); }
		}

		/// <summary>ErrorString for ERR_PORTS_MUST_BE_DIFFERENT</summary>
		static public string ERR_PORTS_MUST_BE_DIFFERENT
		{
			get{ return GetString("ERR_PORTS_MUST_BE_DIFFERENT"); }
		}

		/// <summary>ErrorString for ERR_REMOTE_STORE_ALREADY_EXISTS</summary>
		static public string ERR_REMOTE_STORE_ALREADY_EXISTS
		{
			get{ return GetString("ERR_REMOTE_STORE_ALREADY_EXISTS"); }
		}

		/// <summary>ErrorString for ERR_REMOTE_STORE_NOT_ACTIVE</summary>
		static public string ERR_REMOTE_STORE_NOT_ACTIVE
		{
			get{ return GetString("ERR_REMOTE_STORE_NOT_ACTIVE"); }
		}

		/// <summary>ErrorString for ERR_REMOTE_STORE_NOT_FOUND</summary>
		static public string ERR_REMOTE_STORE_NOT_FOUND
		{
			get{ return GetString("ERR_REMOTE_STORE_NOT_FOUND"); }
		}

		/// <summary>ErrorString for ERR_STORE_NOT_ACTIVE</summary>
		static public string ERR_STORE_NOT_ACTIVE
		{
			get{ return GetString("ERR_STORE_NOT_ACTIVE"); }
		}

		/// <summary>ErrorString for ERR_SUBMASK_ALL_ZEROS</summary>
		static public string ERR_SUBMASK_ALL_ZEROS
		{
			get{ return GetString("ERR_SUBMASK_ALL_ZEROS"); }
		}

		/// <summary>ErrorString for ERR_TEST_FAILED</summary>
		static public string ERR_TEST_FAILED
		{
			get{ return GetString("ERR_TEST_FAILED"); }
		}

		/// <summary>ErrorString for ERR_TEST_NOT_STARTED</summary>
		static public string ERR_TEST_NOT_STARTED
		{
			get{ return GetString("ERR_TEST_NOT_STARTED"); }
		}

		/// <summary>ErrorString for ERR_TOO_MANY_GATEWAYS</summary>
		static public string ERR_TOO_MANY_GATEWAYS
		{
			get{ return GetString("ERR_TOO_MANY_GATEWAYS"); }
		}

		/// <summary>ErrorString for ERR_TOO_MANY_HOSTS</summary>
		static public string ERR_TOO_MANY_HOSTS
		{
			get{ return GetString("ERR_TOO_MANY_HOSTS"); }
		}

		/// <summary>ErrorString for ERR_TOO_MANY_REMOTE_STORES</summary>
		static public string ERR_TOO_MANY_REMOTE_STORES
		{
			get{ return GetString("ERR_TOO_MANY_REMOTE_STORES"); }
		}

		/// <summary>ErrorString for ERR_UnexpectedCliMgtReturnCode</summary>
		static public string ERR_UnexpectedCliMgtReturnCode
		{
			get{ return GetString("ERR_UnexpectedCliMgtReturnCode"); }
		}

		/// <summary>ErrorString for ERR_UNKNOWN_ERROR</summary>
		static public string ERR_UNKNOWN_ERROR
		{
			get{ return GetString("ERR_UNKNOWN_ERROR"); }
		}

		/// <summary>ErrorString for ERR_VAL_BAD_NET_INTERFACE</summary>
		static public string ERR_VAL_BAD_NET_INTERFACE
		{
			get{ return GetString("ERR_VAL_BAD_NET_INTERFACE"); }
		}

		/// <summary>ErrorString for ERR_WRONG_STATE_IP</summary>
		static public string ERR_WRONG_STATE_IP
		{
			get{ return GetString("ERR_WRONG_STATE_IP"); }
		}

		/*
		 * Error return codes for Gateway host work item.
		 */

		/// <summary>ErrorString for ERR_DUP_GWY_PORT</summary>
		static public string ERR_DUP_GWY_PORT
		{
			get{ return GetString("ERR_DUP_GWY_PORT"); }
		}

		/// <summary>ErrorString for ERR_BAD_GWY_PORT</summary>
		static public string ERR_BAD_GWY_PORT
		{
			get{ return GetString("ERR_BAD_GWY_PORT"); }
		}

		/// <summary>ErrorString for ERR_CANT_REMOVE_GATEWAY</summary>
		static public string ERR_CANT_REMOVE_GATEWAY
		{
			get{ return GetString("ERR_CANT_REMOVE_GATEWAY"); }
		}

		/*
		 * Error return codes for BackRest work item.
		 */

		/// <summary>ErrorString for ERR_INVALID_BR_PATH</summary>
		static public string ERR_INVALID_BR_PATH
		{
			get{ return GetString("ERR_INVALID_BR_PATH"); }
		}

		/// <summary>ErrorString for ERR_INVALID_BR_ID</summary>
		static public string ERR_INVALID_BR_ID
		{
			get{ return GetString("ERR_INVALID_BR_ID"); }
		}

		/// <summary>ErrorString for INFO_BACKREST_COMPLETE</summary>
		static public string INFO_BACKREST_COMPLETE
		{
			get{ return GetString("INFO_BACKREST_COMPLETE"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_BADARGS</summary>
		static public string ERR_BACKREST_BADARGS
		{
			get{ return GetString("ERR_BACKREST_BADARGS"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_CANT_INIT</summary>
		static public string ERR_BACKREST_CANT_INIT
		{
			get{ return GetString("ERR_BACKREST_CANT_INIT"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_CANT_OPEN</summary>
		static public string ERR_BACKREST_CANT_OPEN
		{
			get{ return GetString("ERR_BACKREST_CANT_OPEN"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_CANT_ACCESS</summary>
		static public string ERR_BACKREST_CANT_ACCESS
		{
			get{ return GetString("ERR_BACKREST_CANT_ACCESS"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_NOT_LICENSED</summary>
		static public string ERR_BACKREST_NOT_LICENSED
		{
			get{ return GetString("ERR_BACKREST_NOT_LICENSED"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_INTERNAL_ERROR</summary>
		static public string ERR_BACKREST_INTERNAL_ERROR
		{
			get{ return GetString("ERR_BACKREST_INTERNAL_ERROR"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_IN_PROGRESS</summary>
		static public string ERR_BACKREST_IN_PROGRESS
		{
			get{ return GetString("ERR_BACKREST_IN_PROGRESS"); }
		}

		/// <summary>ErrorString for ERR_BACKREST_LOW_MEM</summary>
		static public string ERR_BACKREST_LOW_MEM
		{
			get{ return GetString("ERR_BACKREST_LOW_MEM"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_APP_ID</summary>
		static public string ERR_BR_BAD_ARG_APP_ID
		{
			get{ return GetString("ERR_BR_BAD_ARG_APP_ID"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_BOOL</summary>
		static public string ERR_BR_BAD_ARG_BOOL
		{
			get{ return GetString("ERR_BR_BAD_ARG_BOOL"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_DIR_PATH</summary>
		static public string ERR_BR_BAD_ARG_DIR_PATH
		{
			get{ return GetString("ERR_BR_BAD_ARG_DIR_PATH"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_FILE_ID</summary>
		static public string ERR_BR_BAD_ARG_FILE_ID
		{
			get{ return GetString("ERR_BR_BAD_ARG_FILE_ID"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_NULL</summary>
		static public string ERR_BR_BAD_ARG_NULL
		{
			get{ return GetString("ERR_BR_BAD_ARG_NULL"); }
		}

		/// <summary>ErrorString for ERR_BR_BAD_ARG_WRONG_OP</summary>
		static public string ERR_BR_BAD_ARG_WRONG_OP
		{
			get{ return GetString("ERR_BR_BAD_ARG_WRONG_OP"); }
		}

		/// <summary>ErrorString for INFO_BACKUP_FAILED</summary>
		static public string INFO_BACKUP_FAILED
		{
			get{ return GetString("INFO_BACKUP_FAILED"); }
		}

		/// <summary>ErrorString for INFO_RESTORE_FAILED</summary>
		static public string INFO_RESTORE_FAILED
		{
			get{ return GetString("INFO_RESTORE_FAILED"); }
		}

		/// <summary>ErrorString for ERR_BR_TIMEOUT</summary>
		static public string ERR_BR_TIMEOUT
		{
			get{ return GetString("ERR_BR_TIMEOUT"); }
		}

		/// <summary>ErrorString for ERR_BR_NOT_READY</summary>
		static public string ERR_BR_NOT_READY
		{
			get{ return GetString("ERR_BR_NOT_READY"); }
		}

		/// <summary>ErrorString for ERR_BR_BACKUP_FILE_EXISTS</summary>
		static public string ERR_BR_BACKUP_FILE_EXISTS
		{
			get{ return GetString("ERR_BR_BACKUP_FILE_EXISTS"); }
		}

		/// <summary>ErrorString for ERR_BR_FILE</summary>
		static public string ERR_BR_FILE
		{
			get{ return GetString("ERR_BR_FILE"); }
		}

		/// <summary>ErrorString for ERR_BR_BACKUP_OBJECT</summary>
		static public string ERR_BR_BACKUP_OBJECT
		{
			get{ return GetString("ERR_BR_BACKUP_OBJECT"); }
		}

		/// <summary>ErrorString for ERR_BR_RESTORE_FILES</summary>
		static public string ERR_BR_RESTORE_FILES
		{
			get{ return GetString("ERR_BR_RESTORE_FILES"); }
		}

		/// <summary>ErrorString for ERR_BR_LOW_LOCAL_MEM</summary>
		static public string ERR_BR_LOW_LOCAL_MEM
		{
			get{ return GetString("ERR_BR_LOW_LOCAL_MEM"); }
		}

		/// <summary>ErrorString for ERR_BR_RESTORE_OBJECT</summary>
		static public string ERR_BR_RESTORE_OBJECT
		{
			get{ return GetString("ERR_BR_RESTORE_OBJECT"); }
		}

		/// <summary>ErrorString for ERR_BR_NOT_IN_PROGRESS</summary>
		static public string ERR_BR_NOT_IN_PROGRESS
		{
			get{ return GetString("ERR_BR_NOT_IN_PROGRESS"); }
		}

		/// <summary>
		/// Written only inside the locked section of ResourceManager; read without a lock by the
		/// fast path.
		/// </summary>
		static System.Resources.ResourceManager _resMgr=null;
	}
}
