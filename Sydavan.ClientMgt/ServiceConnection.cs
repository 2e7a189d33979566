using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// The connection to the local StateServer service (at the address ServerAddress names), and the
	/// delivery of events to their subscribers.
	/// </summary>
	internal static class ServiceConnection
	{
		internal static int RetryCount = 2;
		internal static int RetryIntervalMs = 500;

		/// <summary>Calls the service; a lost connection is tried again RetryCount times.</summary>
		internal static T Call<T>(Func<StateServerService, T> call)
		{
			for (int attempt = 0; ; attempt++)
			{
				Exception mapped;
				try
				{
					StateServerService service = (StateServerService)Activator.GetObject(typeof(StateServerService), ServerAddress.Url);
					return call(service);
				}
				catch (Exception e)
				{
					mapped = ExceptionMapping.Map(e);
				}
				if (!(mapped is LocalSvcConnectionException) || attempt + 1 >= RetryCount)
					throw mapped;
				Thread.Sleep(RetryIntervalMs);
			}
		}

		/// <summary>A copy that serializes (Mono's IPAddress.Loopback and the like do not); null stays null.</summary>
		internal static IPAddress Plain(IPAddress address)
		{
			return address == null ? null : new IPAddress(address.GetAddressBytes());
		}

		internal static void Do(Action<StateServerService> call)
		{
			Call(delegate(StateServerService s) { call(s); return true; });
		}

		/// <summary>
		/// Calls each subscriber; one whose target is an ICustomEventDispatch that needs it is called
		/// through its Invoke, on its own thread.
		/// </summary>
		internal static void Raise(Delegate handlers, params object[] args)
		{
			if (handlers == null)
				return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				ICustomEventDispatch dispatch = d.Target as ICustomEventDispatch;
				if (dispatch != null && dispatch.InvokeRequired)
				{
					dispatch.Invoke(d, args);
					continue;
				}
				try
				{
					d.DynamicInvoke(args);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
			}
		}
	}

	/// <summary>
	/// A Begin/EndRefresh request run on the thread pool. A request for an object whose refresh is
	/// still queued joins that one and completes with it.
	/// </summary>
	internal sealed class RefreshWorkItem : WorkItem
	{
		static readonly List<RefreshWorkItem> _queued = new List<RefreshWorkItem>();
		readonly object _target;
		readonly Action _refresh;

		RefreshWorkItem(object target, Action refresh, AsyncCallback callback, object asyncState) : base(callback, asyncState)
		{
			_target = target;
			_refresh = refresh;
		}

		public override void DoWork()
		{
			_refresh();
		}

		internal override bool IsEquivalentRequest(object workItem)
		{
			RefreshWorkItem other = workItem as RefreshWorkItem;
			return other != null && other._target == _target;
		}

		internal override int GetRequestHashCode()
		{
			return RuntimeHelpers.GetHashCode(_target);
		}

		internal static IAsyncResult Begin(object target, Action refresh, AsyncCallback callback, object asyncState)
		{
			RefreshWorkItem item = new RefreshWorkItem(target, refresh, callback, asyncState);
			lock (_queued)
			{
				RefreshWorkItem head = _queued.Find(w => w.GetRequestHashCode() == item.GetRequestHashCode() && w.IsEquivalentRequest(item));
				if (head != null)
				{
					head.AddEquivalentWorkItem(item);
					return item.AsyncResult;
				}
				_queued.Add(item);
			}
			ThreadPool.QueueUserWorkItem(delegate { item.Run(); });
			return item.AsyncResult;
		}

		void Run()
		{
			Exception error = null;
			try
			{
				DoWork();
			}
			catch (Exception e)
			{
				error = e;
			}
			lock (_queued)
				_queued.Remove(this);
			for (WorkItem w = this; w != null; w = w.NextEquivalentWorkItem())
			{
				w.AsyncResult.Exception = error;
				w.AsyncResult.SetComplete();
				if (w.Callback != null)
					ServiceConnection.Raise(w.Callback, w.AsyncResult);
			}
		}

		/// <summary>Waits for the request and rethrows its failure.</summary>
		internal static void End(IAsyncResult asyncResult)
		{
			MgtiAsyncResult result = asyncResult as MgtiAsyncResult;
			if (result == null)
				throw new ArgumentException("asyncResult");
			if (!result.IsCompleted)
				result.AsyncWaitHandle.WaitOne();
			if (result.Exception != null)
				throw result.Exception;
		}
	}
}
