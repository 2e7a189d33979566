using System;
using System.Collections;
using Sydavan.StateServer;

namespace Sydavan.Client
{
	/// <summary>
	/// The objects of one application, or of all applications (GlobalNamespace).
	/// </summary>
	public class ApplicationNamespace
	{
		private readonly bool _global;
		private readonly uint _appId;

		private ApplicationNamespace( bool global, uint appId )
		{
			_global = global;
			_appId = appId;
		}

		/// <summary>
		/// The application of StateServerKey.DefaultAppId at the time of the call.
		/// </summary>
		public static ApplicationNamespace DefaultNamespace
		{
			get { return new ApplicationNamespace( false, StateServerKey.DefaultAppId ); }
		}

		public static ApplicationNamespace GlobalNamespace
		{
			get { return new ApplicationNamespace( true, 0 ); }
		}

		public static ApplicationNamespace GetNamespaceFor( string appName )
		{
			return new ApplicationNamespace( false, StateServerKey.AppNameToId( appName ) );
		}

		public static ApplicationNamespace GetNamespaceFor( uint appId )
		{
			return new ApplicationNamespace( false, appId );
		}

		/// <summary>
		/// Removes every object of the namespace.
		/// </summary>
		public void Clear( )
		{
			DataAccessor.Call( s =>
			{
				if( _global )
					s.ClearAllObjects( );
				else
					s.Clear( _appId );
				return 0;
			} );
		}

		/// <summary>
		/// The keys of the namespace's objects. The server keeps no indexes, so every filter
		/// matches every object.
		/// </summary>
		public QueryResult Query( IFilter filter )
		{
			ObjectKey[] keys = DataAccessor.Call( s => s.ListKeys( _global, _appId ) );
			return new StateServerKeyList( Array.ConvertAll( keys, k => new StateServerKey( k ) ) );
		}
	}

	/// <summary>
	/// A filter for a query.
	/// </summary>
	public interface IFilter
	{
	}

	/// <summary>
	/// The index values a query filters on; an empty collection matches every object.
	/// </summary>
	public class IndexCollection : IFilter
	{
	}

	/// <summary>
	/// The result of a query.
	/// </summary>
	public class QueryResult
	{
	}

	/// <summary>
	/// A query result holding the keys of the matching objects.
	/// </summary>
	public class StateServerKeyList : QueryResult, IEnumerable
	{
		private readonly StateServerKey[] _keys;

		internal StateServerKeyList( StateServerKey[] keys )
		{
			_keys = keys;
		}

		public int Count
		{
			get { return _keys.Length; }
		}

		public StateServerKey this[ int index ]
		{
			get { return _keys[ index ]; }
		}

		public IEnumerator GetEnumerator( )
		{
			return _keys.GetEnumerator( );
		}
	}
}
