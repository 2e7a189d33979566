using System;

namespace Sydavan.Client
{
	public delegate void ObjectExpiredEventHandler( object sender, ObjectExpiredEventArgs e );

	/// <summary>
	/// What becomes of an expired object once the handlers return.
	/// </summary>
	public enum ObjectDisposition
	{
		KeepLocked = 0,
		Delete = 1
	}

	/// <summary>
	/// Why an object expired; the order matches the server's expiry reasons.
	/// </summary>
	public enum StateServerEventCode
	{
		LowMemory = 0,
		Timeout = 1,
		ObjectDependency = 2
	}

	/// <summary>
	/// An expired object of a registered application. It arrives locked, and DataAccessor holds
	/// that lock.
	/// </summary>
	public class ObjectExpiredEventArgs : EventArgs
	{
		private readonly DataAccessor _dataAccessor;
		private readonly StateServerEventCode _eventCode;
		private ObjectDisposition _disposition = ObjectDisposition.KeepLocked;

		internal ObjectExpiredEventArgs( DataAccessor dataAccessor, StateServerEventCode eventCode )
		{
			_dataAccessor = dataAccessor;
			_eventCode = eventCode;
		}

		public DataAccessor DataAccessor
		{
			get { return _dataAccessor; }
		}

		public uint AppId
		{
			get { return _dataAccessor.Key.AppId; }
		}

		public StateServerKey Key
		{
			get { return _dataAccessor.Key; }
		}

		public StateServerEventCode EventCode
		{
			get { return _eventCode; }
		}

		public ObjectDisposition ObjectDisposition
		{
			get { return _disposition; }
			set { _disposition = value; }
		}
	}
}
