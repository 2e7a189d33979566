using System;
using Sydavan.Client;

namespace DotNetBrowser
{
	/// <summary>
	/// One stored object in the store tree, named by its key string, or by its key bytes when it
	/// has none. Its accessor and metadata are read once, when first asked for.
	/// </summary>
	public sealed class CacheItem : IStateItem
	{
		static SessionStateViewer s_Viewer = null;
		private StateServerKey m_Key;
		private DataAccessor m_Accessor;
		private ObjectMetadata m_Metadata;

		public CacheItem(StateServerKey key)
		{
			m_Key = key;
			Text = HasKeyString() ? key.GetKeyString() : FormatKeyBytes(key.ToByteArray());
		}

		public StateServerKey GetKey()
		{
			return m_Key;
		}

		public bool HasKeyString()
		{
			return m_Key.GetKeyString() != null;
		}

		public DataAccessor DataAccessor
		{
			get { return m_Accessor != null ? m_Accessor : (m_Accessor = DataAccessor.CreateDataAccessor(m_Key, false)); }
		}

		public ObjectMetadata GetMetadata()
		{
			if (m_Metadata == null)
				m_Metadata = DataAccessor.ReadMetadata(ReadOptions.IndicateRepairMode).Metadata;
			return m_Metadata;
		}

		/// <summary>
		/// Package information is not shown as an object. Nothing in this product stores any among
		/// the objects, so no key is one.
		/// </summary>
		public bool IsPackageInfo()
		{
			return false;
		}

		/// <summary>
		/// Key bytes as hex pairs, e.g. "0A-FF-01".
		/// </summary>
		public static string FormatKeyBytes(byte[] bytes)
		{
			return BitConverter.ToString(bytes);
		}

		public override ItemPanelBase GetContentCache()
		{
			return s_Viewer != null ? s_Viewer : (s_Viewer = new SessionStateViewer());
		}
	}
}
