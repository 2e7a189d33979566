namespace DotNetBrowser
{
	/// <summary>
	/// One application's group in the store tree. Its Name is the AppId, which RootNode uses to
	/// find the group again.
	/// </summary>
	public sealed class CacheNode : IStateItem
	{
		static ContentCache s_Viewer = null;
		private int objectCount;
		private long totalSize;

		public CacheNode(uint appId)
		{
			Name = Text = appId.ToString();
		}

		public int ObjectCount
		{
			get { return objectCount; }
			set { objectCount = value; }
		}

		/// <summary>
		/// Bytes of all the group's objects.
		/// </summary>
		public long TotalSize
		{
			get { return totalSize; }
			set { totalSize = value; }
		}

		public override ItemPanelBase GetContentCache()
		{
			return s_Viewer != null ? s_Viewer : (s_Viewer = new ContentCache());
		}
	}
}
