/*
 * Translates failures of calls to the state service into this library's exception types and
 * messages. Map sorts each exception into one of three paths. A ClientManagementException passes
 * through unchanged. A ManagementFault is chosen by its Kind text, with its Key used as a resource
 * name or an enum value. Anything else becomes a connection exception or an unexpected-result
 * exception. ConvertBadParamEnumToString gives the message text for a bad-parameter code.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Turns the service's answers into the managed exceptions: parameter codes into messages,
	/// refusals and lost connections into the exception classes the callers catch.
	/// </summary>
	internal static class ExceptionMapping
	{
		/// <summary>
		/// Several codes share one message, e.g. all six port codes give ERR_INVALID_PORT; a code
		/// with no case gives the unexpected-return-code message formatted with its number, so a
		/// code of 42 puts 42 into that text.
		/// </summary>
		internal static string ConvertBadParamEnumToString(BadParameterErrorValues parameter)
		{
			switch (parameter)
			{
				case BadParameterErrorValues.MgtServerIP: return StringResources.ERR_VAL_BAD_NET_INTERFACE;
				case BadParameterErrorValues.LicenseKey: return StringResources.ERR_INVALID_LICENSE_KEY;
				case BadParameterErrorValues.InitialStoreReservedSize: return StringResources.ERR_MAX_MEMORY_VALUE;
				case BadParameterErrorValues.SubnetMask: return StringResources.ERR_INVALID_SUBNET;
				case BadParameterErrorValues.SubnetAddressAllZero: return StringResources.ERR_SUBMASK_ALL_ZEROS;
				case BadParameterErrorValues.GatewayPort: return StringResources.ERR_BAD_GWY_PORT;
				case BadParameterErrorValues.BadDbGatewayPort: return StringResources.ERR_DUP_GWY_PORT;
				case BadParameterErrorValues.RemStoreExists: return StringResources.ERR_REMOTE_STORE_ALREADY_EXISTS;
				case BadParameterErrorValues.BadRemStoreName: return StringResources.ERR_INVALID_REMOTE_STORE_NAME;
				case BadParameterErrorValues.RemStoreGatewayExists: return StringResources.ERR_GATEWAY_ALREADY_EXISTS;
				case BadParameterErrorValues.TooManyRemStores: return StringResources.ERR_TOO_MANY_REMOTE_STORES;
				case BadParameterErrorValues.GatewayIPAndPortAlreadyAdded: return StringResources.ERR_DUPLICATE_GATEWAY;
				case BadParameterErrorValues.TooManyGateways: return StringResources.ERR_TOO_MANY_GATEWAYS;
				case BadParameterErrorValues.PortsMustBeDifferent:
				case BadParameterErrorValues.RemStorePortsIdentical: return StringResources.ERR_PORTS_MUST_BE_DIFFERENT;
				case BadParameterErrorValues.ManagementPort:
				case BadParameterErrorValues.ServerPort:
				case BadParameterErrorValues.InterconnectPort:
				case BadParameterErrorValues.BadRemStoreGatewayPort:
				case BadParameterErrorValues.BadRemStoreMgtPort:
				case BadParameterErrorValues.InvalidPortValue: return StringResources.ERR_INVALID_PORT;
				case BadParameterErrorValues.DiscoveryIP:
				case BadParameterErrorValues.MulticastIPAllZero:
				case BadParameterErrorValues.GatewayIP:
				case BadParameterErrorValues.BadRemStoreGatewayAddress:
				case BadParameterErrorValues.InvalidIPAddress:
				case BadParameterErrorValues.BadGatewayIPAddress: return StringResources.ERR_INVALID_IP_ADDRESS;
				default: return string.Format(StringResources.ERR_UnexpectedCliMgtReturnCode, (int)parameter);
			}
		}

		/// <summary>The exception a caller sees for a failure of a call to the service.</summary>
		internal static Exception Map(Exception e)
		{
			// Returning it unchanged lets an exception that is already mapped go through Map again
			// without being wrapped.
			if (e is ClientManagementException)
				return e;
			ManagementFault f = e as ManagementFault;
			if (f == null)
			{
				// Remoting, socket and stream failures are all reported as a lost local service
				// connection with one fixed message; any other exception keeps only its Message
				// text.
				if (e is RemotingException || e is SocketException || e is IOException)
					return new LocalSvcConnectionException(StringResources.ERR_CANT_CONNECT_LOCAL);
				return new CantCompleteCommandException(string.Format(StringResources.ERR_UnexpectedCliMgtReturnCode, e.Message));
			}
			// An empty Key gives a null message instead of a resource lookup.
			string message = f.Key.Length == 0 ? null : StringResources.GetString(f.Key);
			switch (f.Kind)
			{
				// For this kind the Key must parse as a BadParameterErrorValues value, or
				// Enum.Parse throws ArgumentException; the message looked up above is not used.
				case "Parameter": return new CliMgtParameterException((BadParameterErrorValues)Enum.Parse(typeof(BadParameterErrorValues), f.Key));
				case "RemoteHost": return new RemoteHostConnectionException(message);
				// This kind carries no message.
				case "GeoServer": return new GeoServerNotLicensedException();
				case "NotFound": return new RemoteStoreNotFoundException(message);
				case "Exists": return new RemoteStoreAlreadyExistsException(message);
				case "CantRemoveGateway": return new CantRemoveGatewayException(message);
				case "BackRest": return new BackRestArgumentException(message);
				// Any other Kind text, including unknown ones, becomes
				// CantCompleteCommandException with the looked-up message, which may be null.
				default: return new CantCompleteCommandException(message);
			}
		}
	}
}
