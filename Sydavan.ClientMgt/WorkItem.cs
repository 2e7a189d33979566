/*
 * Base for queued management requests: each item owns an MgtiAsyncResult built from the caller's
 * state, keeps the callback, and chains equivalent items in a singly linked list. Subclasses
 * supply DoWork and may override the equivalence test and hash, which by default match nothing and
 * return 0.
 */
using System;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// Base class of queued management requests; equivalent requests are
	/// linked together.
	/// </summary>
	internal abstract class WorkItem
	{
		private MgtiAsyncResult _asyncResult;
		private AsyncCallback _callback;
		WorkItem linkedWorkItem;

		public abstract void DoWork();

		protected WorkItem(AsyncCallback callback, object asyncState)
		{
			this._asyncResult = new MgtiAsyncResult(asyncState);
			this._callback = callback;
			linkedWorkItem = null;
		}

		internal virtual bool IsEquivalentRequest(object workItem)
		{
			return false;
		}

		internal virtual int GetRequestHashCode()
		{
			return 0;
		}

		/// <summary>
		/// Inserts right after this item: with A→B, adding C gives A→C→B.
		/// </summary>
		internal void AddEquivalentWorkItem(WorkItem workItem)
		{
			workItem.linkedWorkItem = this.linkedWorkItem;
			this.linkedWorkItem = workItem;
		}

		internal WorkItem NextEquivalentWorkItem()
		{
			return this.linkedWorkItem;
		}

		public MgtiAsyncResult AsyncResult
		{
			get
			{
				return this._asyncResult;
			}
		}

		public AsyncCallback Callback
		{
			get
			{
				return this._callback;
			}
		}
	}
}
