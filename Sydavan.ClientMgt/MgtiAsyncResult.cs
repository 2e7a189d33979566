/*
 * Gives a management request an IAsyncResult whose wait handle is created lazily. MgtiAsyncResult
 * builds a OneShotManualResetEvent on first AsyncWaitHandle access, already signaled if the
 * request is complete. SetComplete marks completion and signals any handle made earlier. The event
 * keeps a ManualResetEvent only while unsignaled or waited on, and closes it once signaled with no
 * waiters left.
 */
using System;
using System.Threading;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Wait handle that is signaled once and releases its underlying event
	/// when it is no longer needed.
	/// </summary>
	class OneShotManualResetEvent : WaitHandle
	{
		/// <summary>
		/// Null when the event was created signaled or after Dispose; otherwise the event that
		/// waiters block on.
		/// </summary>
		private ManualResetEvent mre;
		private bool isSignaled;
		/// <summary>
		/// Count of threads inside a blocking WaitOne; the event closes only when this reaches zero
		/// after signaling.
		/// </summary>
		private int waiters;

		/// <summary>
		/// Registers the caller as a waiter unless already signaled, in which case the wait returns
		/// true without touching mre.
		/// </summary>
		private bool MustWait()
		{
			lock (this)
			{
				if (isSignaled)
				{
					return false;
				}

				waiters++;
				return true;
			}
		}

		/// <summary>
		/// Runs after every blocking wait, even a timed-out one; the last waiter to leave after Set
		/// closes the event.
		/// </summary>
		private void ReleaseWaiter()
		{
			lock (this)
			{
				waiters--;
				if (waiters == 0 && isSignaled)
				{
					Close();
				}
			}
		}

		protected override void Dispose(bool isExplicitDispose)
		{
			if (isExplicitDispose)
			{
				lock (this)
				{
					if( mre != null ) mre.Close();
					mre = null;
					// Marking closed events signaled makes later WaitOne calls return true instead
					// of touching the null mre.
					isSignaled = true;
				}
			}

			base.Dispose(isExplicitDispose);
		}

		public OneShotManualResetEvent(bool isInitiallySignaled)
		{
			if (isInitiallySignaled)
			{
				this.isSignaled = true;
				this.waiters = 0;
				this.mre = null;
			}
			else
			{
				this.isSignaled = false;
				this.waiters = 0;
				this.mre = new ManualResetEvent(false);
			}
		}

		public bool Set()
		{
			lock (this)
			{
				if (isSignaled)
				{
					return true;
				}

				isSignaled = true;
				// Waiters need mre open until they leave; with none, it can close now because
				// later waits see isSignaled and skip it.
				if (waiters > 0)
				{
					mre.Set();
				}
				else
				{
					Close();
				}
			}

			return true;
		}

		public override bool WaitOne(TimeSpan timeout, bool exitContext)
		{
			if (MustWait() == false)
			{
				return true;
			}

			try
			{
				return mre.WaitOne(timeout, exitContext);
			}
			finally
			{
				ReleaseWaiter();
			}
		}

		public override bool WaitOne(Int32 millisecondsTimeout, bool exitContext)
		{
			if (MustWait() == false)
			{
				return true;
			}

			try
			{
				return mre.WaitOne(millisecondsTimeout, exitContext);
			}
			finally
			{
				ReleaseWaiter();
			}
		}

		public override bool WaitOne()
		{
			if (MustWait() == false)
			{
				return true;
			}

			try
			{
				return mre.WaitOne();
			}
			finally
			{
				ReleaseWaiter();
			}
		}

		public override IntPtr Handle
		{
			get
			{
				lock (this)
				{
					if( mre != null ) return mre.Handle;
					return InvalidHandle;
				}
			}
		}
	}

	/// <summary>
	/// Asynchronous result of a management request, holding its state,
	/// completion flag, result and exception.
	/// </summary>
	internal class MgtiAsyncResult : IAsyncResult
	{
		private object _asyncState;
		private OneShotManualResetEvent _waitHandle;
		private bool _completedSynchronously;
		private bool _isCompleted;
		private Exception _exception;
		private object _result;

		public MgtiAsyncResult(object asyncState)
		{
			this._asyncState = asyncState;
			this._completedSynchronously = false;
			this._isCompleted = false;
			this._waitHandle = null;
			this._exception = null;
			this._result = null;
		}

		public virtual object AsyncState
		{
			get
			{
				return this._asyncState;
			}
		}

		public virtual WaitHandle AsyncWaitHandle
		{
			get
			{
				// SetComplete takes the same lock, so a handle made after completion starts
				// signaled and one made before is signaled by SetComplete; no completion is
				// missed.
				if (this._waitHandle == null)
				{
					lock (this)
					{
						if (this._waitHandle == null)
						{
							this._waitHandle = new OneShotManualResetEvent(this._isCompleted);
						}
					}
				}
				return this._waitHandle;
			}
		}

		public virtual bool CompletedSynchronously
		{
			get
			{
				return this._completedSynchronously;
			}
		}

		public virtual bool IsCompleted
		{
			get
			{
				return this._isCompleted;
			}
		}

		public Exception Exception
		{
			get
			{
				return this._exception;
			}
			set
			{
				this._exception = value;
			}
		}

		public object Result
		{
			get
			{
				return this._result;
			}
			set
			{
				this._result = value;
			}
		}

		/// <summary>
		/// Setting the flag and signaling under the lock that guards handle creation keeps the two
		/// from racing.
		/// </summary>
		public void SetComplete()
		{
			lock (this)
			{
				this._isCompleted = true;
				if (this._waitHandle != null)
				{
					this._waitHandle.Set();
				}
			}
		}
	}

}
