using System;
using System.Runtime.Serialization;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Serializable exception providing the Common Client Management API class of
	/// exceptions thrown. All Common client API exceptions descend from this class.
	/// </summary>
	/// <remarks>
	/// The managed wrapper distinguishes classes of errors returned from the
	/// components providing the Common client API by the type of exception
	/// thrown.  Usually, a catch of this exception by client management code
	/// would be unexpected since it provides a high level description of the
	/// error.
	/// <para />
	/// Management error exceptions thrown indicate a valid command sent to the
	/// Client Management Component by the client application that resulted in
	/// an error. The severity of the error should be based upon the specific
	/// context a client management function is being used and the global impact
	/// the error has on the Client Management service.
	/// </remarks>
	[Serializable()]
	public class ClientManagementException : System.ApplicationException, ISerializable{
		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public ClientManagementException(String message,
			System.Exception innerException) : base (message, innerException)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		/// <param name="message">The string message resource containing the error message.</param>
		public ClientManagementException(String message) : base(message)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		public ClientManagementException() : base()
		{
		}

		/// <summary>
		/// Object constructor used for .Net Remoting to unmarshal and marshal the
		/// exception, preserving the message resource string and any internal
		/// exceptions.
		/// </summary>
		/// <param name="info">
		/// The Serialization information used for marshalling the object.
		/// </param>
		/// <param name="context">
		/// The streaming context used to allocate the new object.
		/// </param>
		protected ClientManagementException(SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}

		/// <summary>
		/// Method is called to marshal the exception object into the serialization
		/// info format.
		/// </summary>
		/// <param name="info">
		/// The serialization info object used to marshal the exception object.
		/// </param>
		/// <param name="context">
		/// The streaming context object to be used in marshaling the exception object.
		/// </param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base call must stay so the message, inner exception and stack trace are written;
			// subclasses that add fields write theirs before calling this.
			base.GetObjectData (info, context);
		}
	}

	/// <summary>
	/// The LocalSvcConnectionException is thrown by a constructor (most instances)
	/// or method where the local connection initiation fails and is program
	/// terminating. Usually, this exception will be thrown by the constructor
	/// of a class that requires an established connection before creating
	/// a instantiable object.
	/// </summary>
	/// <remarks>
	/// This exception maps to the API error code E_NOCONN returned by the
	/// COM CliMgtI Client Management Interface. This error code is returned
	/// when local connection failed to establish with the Service Agent
	/// Component (SOSSD). Generally this error is the result of a Service
	/// Agent component (SOSSD) that is either busy or allocated to a 3rd
	/// party solution.
	/// </remarks>
	[Serializable()]
	public class LocalSvcConnectionException : ClientManagementException
	{
		/// <summary>
		/// Creates a new LocalSvcConnection exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public LocalSvcConnectionException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		public LocalSvcConnectionException() : base()
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected LocalSvcConnectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The RemoteHostConnectionException is thrown by a constructor (most
	/// instances) or method where the remote connection initiation fails and
	/// is program terminating. Usually, this exception will be thrown by the
	/// constructor of a class that requires an established connection before
	/// creating a instantiable object.
	/// </summary>
	/// <remarks>
	/// This exception maps to the API error code HOSTCONN_ERROR returned by the
	/// COM CliMgtI Client Management Interface. This error code is returned
	/// when the remote connection failed to establish with the target
	/// workstation. This error is most often to be associated with local
	/// initialization problems.
	/// </remarks>
	[Serializable()]
	public class RemoteHostConnectionException : ClientManagementException
	{
		/// <summary>
		/// Creates a new RemoteHostConnection exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public RemoteHostConnectionException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		public RemoteHostConnectionException() : base()
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected RemoteHostConnectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The CantCompleteCommandException is thrown by a constructor (most
	/// instances) or method where an error in the execution of a Client
	/// Management command has been encountered that does <b>not</b> trigger
	/// any of the following exception: LocalSvcConnectionException,
	/// RemoteHostConnectionException, CantOpenException, or CantCreateException.
	/// </summary>
	/// <remarks>
	/// This exception maps to the API error code OS_ERROR returned by the
	/// COM CliMgtI Client Management Interface. This error code is the
	/// "catch all" code for Client Management commands that fail to execute
	/// due to arguments sent (not bad or invalid) or the command sent cannot
	/// be supported by the remote object given it's type.
	/// </remarks>
	[Serializable()]
	public class CantCompleteCommandException : ClientManagementException
	{
		/// <summary>
		/// Creates a new CantCompleteCommand exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public CantCompleteCommandException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		public CantCompleteCommandException() : base()
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CantCompleteCommandException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The NullDateException is a specialized case of the managed exception thrown
	/// as the result of a input parameter set to <c>null</c>.
	/// </summary>
	/// <remarks>
	/// This exception derives from ClientManagementException.
	/// Date's aren't usually associated with mismatching types in conversions,
	/// therefore this exception was created to associate date's with bad input.
	/// </remarks>
	[Serializable()]
	public class NullDateException : ClientManagementException
	{
		/// <summary>
		/// Creates a new NullDate exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public NullDateException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new managed error exception.
		/// </summary>
		public NullDateException() : base()
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected NullDateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The CliMgtParameterException is the common base class of
	/// <i>CantCreateException</i> and <i>CantWriteException</i>.
	/// Since both parameter exceptions takes the same arguments, this base class
	/// format was used to express the common exception to both derivatives.
	/// </summary>
	/// <remarks>
	/// Prevalent parameter errors are preempted by the managed wrapper prior to
	/// execution. However, the more complicated error conditions surface later
	/// during the processing of commands in the Client Management
	/// Component. The causes for these exceptions make these error specific
	/// to the command being executed.
	/// </remarks>
	[Serializable()]
	public class CliMgtParameterException: ClientManagementException
	{
		/// <summary>
		/// Carried across serialization as an int under the key "badParameter", so renumbering the
		/// enum members changes what a receiving process reads back.
		/// </summary>
		private BadParameterErrorValues _badParameter;
		/// <summary>
		/// Creates a new managed parameter exception codified to the Client
		/// Management Interface.
		/// </summary>
		/// <param name="parameter">
		/// The bad parameter code that selects the error message.
		/// </param>
		public CliMgtParameterException(BadParameterErrorValues parameter) :
			base(ExceptionMapping.ConvertBadParamEnumToString(parameter))
		{
			// The message has already been chosen from the code by the base constructor; this
			// keeps the code itself so callers can branch on it without parsing text.
			_badParameter = parameter;
		}

		/// <summary>
		/// Object constructor used for .Net Remoting to unmarshal and marshal the
		/// exception, preserving the message resource string.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CliMgtParameterException(SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
			// Reads the value written by GetObjectData; the key must match exactly or
			// deserialization throws, and an int with no matching enum member is kept as is
			// without error.
			_badParameter = (BadParameterErrorValues)info.GetInt32("badParameter");
		}

		/// <summary>
		/// Method is called to marshal the exception object into the serialization
		/// info format.
		/// </summary>
		/// <param name="info">
		/// The serialization info object used to marshal the exception object.
		/// </param>
		/// <param name="context">
		/// The streaming context object to be used in marshaling the exception object.
		/// </param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Stored as an int rather than the enum type so the receiving side needs only the
			// number, not a matching enum version, to rebuild the field.
			info.AddValue("badParameter", (int)_badParameter);
			// Called after adding the field so that both this value and the base exception data
			// end up in the same info object.
			base.GetObjectData (info, context);
		}

		/// <summary>
		/// Returns the numerical value corresponding
		/// to the bad parameter.
		/// </summary>
		public BadParameterErrorValues BadParameter
		{
			get
			{
				// Holds the same code on both sides of a remoting boundary because it is restored
				// by the serialization constructor.
				return this._badParameter;
			}
		}
	}

	/// <summary>
	/// The CantCreateException is thrown by a constructor (most instances)
	/// or method where the command to create an object with the Client
	/// Management Interface failed for create commands only.
	/// </summary>
	/// <remarks>
	/// The more difficult these error get to classify the more general they
	/// become. Some errors can be described in terms of arguments being bad
	/// or out-of-range. This error is usually a result of attempting to
	/// create an object that already exists.
	/// </remarks>
	[Serializable()]
	public class CantCreateException: CliMgtParameterException
	{
		/// <summary>
		/// Creates a new CantCreate exception for the bad parameter code.
		/// </summary>
		/// <param name="parameter">
		/// The bad parameter code that selects the error message.
		/// </param>
		public CantCreateException(BadParameterErrorValues parameter) :
			base(parameter)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CantCreateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The CantWriteException is thrown by a constructor (most instances) or method
	/// where the command to write to an object with the Client Management Interface
	/// failed.
	/// </summary>
	/// <remarks>
	/// The more difficult these error get to classify the more general they
	/// become. Some errors can be described in terms of arguments being bad
	/// or out-of-range.
	/// </remarks>
	[Serializable()]
	public class CantWriteException : CliMgtParameterException
	{
		/// <summary>
		/// Creates a new CantWrite exception for the bad parameter code.
		/// </summary>
		/// <param name="parameter">
		/// The bad parameter code that selects the error message.
		/// </param>
		public CantWriteException(BadParameterErrorValues parameter) :
			base(parameter)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CantWriteException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The GeoServerNotLicensedException is thrown when the server is not
	/// licensed to use the GeoServer option.
	/// </summary>
	[Serializable()]
	public class GeoServerNotLicensedException : ClientManagementException
	{
		/// <summary>
		/// Creates a new GeoServerNotLicensed exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public GeoServerNotLicensedException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new GeoServerNotLicensed exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public GeoServerNotLicensedException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new GeoServerNotLicensed exception with the default message.
		/// </summary>
		public GeoServerNotLicensedException() :
			base("This server is not licensed to use the GeoServer option")
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected GeoServerNotLicensedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The MgtPackNotLicensedException is thrown when the server is not
	/// licensed to use the management pack option.
	/// </summary>
	[Serializable()]
	public class MgtPackNotLicensedException : ClientManagementException
	{
		/// <summary>
		/// Creates a new MgtPackNotLicensed exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public MgtPackNotLicensedException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new MgtPackNotLicensed exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public MgtPackNotLicensedException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Creates a new MgtPackNotLicensed exception with the default message.
		/// </summary>
		public MgtPackNotLicensedException() :
			base("This server is not licensed to use the GeoServer option")
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected MgtPackNotLicensedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The NonLocalHostException is thrown when a command that is only valid
	/// for the local host is sent to another host.
	/// </summary>
	[Serializable()]
	public class NonLocalHostException : ClientManagementException
	{
		/// <summary>
		/// Creates a new NonLocalHost exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public NonLocalHostException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new NonLocalHost exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public NonLocalHostException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected NonLocalHostException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The GatewayException is thrown when a gateway command fails.
	/// </summary>
	[Serializable()]
	public class GatewayException : ClientManagementException
	{
		/// <summary>
		/// Creates a new Gateway exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public GatewayException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new Gateway exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public GatewayException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected GatewayException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The RemoteStoreNotFoundException is thrown when a named remote store
	/// does not exist.
	/// </summary>
	[Serializable()]
	public class RemoteStoreNotFoundException : ClientManagementException
	{
		/// <summary>
		/// Creates a new RemoteStoreNotFound exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public RemoteStoreNotFoundException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new RemoteStoreNotFound exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public RemoteStoreNotFoundException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected RemoteStoreNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The RemoteStoreAlreadyExistsException is thrown when a remote store
	/// with the same name already exists.
	/// </summary>
	[Serializable()]
	public class RemoteStoreAlreadyExistsException : ClientManagementException
	{
		/// <summary>
		/// Creates a new RemoteStoreAlreadyExists exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public RemoteStoreAlreadyExistsException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new RemoteStoreAlreadyExists exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public RemoteStoreAlreadyExistsException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected RemoteStoreAlreadyExistsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The CantRemoveGatewayException is thrown when a gateway cannot be removed.
	/// </summary>
	[Serializable()]
	public class CantRemoveGatewayException : ClientManagementException
	{
		/// <summary>
		/// Creates a new CantRemoveGateway exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public CantRemoveGatewayException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new CantRemoveGateway exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public CantRemoveGatewayException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CantRemoveGatewayException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The CantInitializeException is thrown when an operation cannot be
	/// initialized.
	/// </summary>
	[Serializable()]
	public class CantInitializeException : ClientManagementException
	{
		/// <summary>
		/// Creates a new CantInitialize exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public CantInitializeException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new CantInitialize exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public CantInitializeException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected CantInitializeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The BackRestArgumentException is thrown when a backup or restore
	/// command receives an invalid argument.
	/// </summary>
	[Serializable()]
	public class BackRestArgumentException : ClientManagementException
	{
		/// <summary>
		/// Creates a new BackRestArgument exception.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		/// <param name="innerException">
		/// The System exception that triggered this management exception.
		/// </param>
		public BackRestArgumentException(String message,
			System.Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Creates a new BackRestArgument exception with the resource string.
		/// </summary>
		/// <param name="message">
		/// The string message resource containing the error message.
		/// </param>
		public BackRestArgumentException(String message) :
			base(message)
		{
		}

		/// <summary>
		/// Handles the marshalling of the exception during a remote
		/// setting.
		/// </summary>
		/// <param name="info">
		/// The serialization info object containing the values of a
		/// remote object.
		/// </param>
		/// <param name="context">
		/// The streaming context for the remote operation.
		/// </param>
		protected BackRestArgumentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
