using System.Windows.Forms;

namespace DotNetBrowser
{
	/// <summary>
	/// Panel of the root and of an application group: one row per child node, with the object
	/// count and total size of each group.
	/// </summary>
	public sealed class ContentCache : ItemPanelBase
	{
		private ListView list;

		public ContentCache()
		{
			list = new ListView();
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.HeaderStyle = ColumnHeaderStyle.None;
			list.Columns.Add(string.Empty, 300);
			list.Columns.Add(string.Empty, 80, HorizontalAlignment.Right);
			list.Columns.Add(string.Empty, 120, HorizontalAlignment.Right);
			Controls.Add(list);
		}

		public override void ShowItem(IStateItem item)
		{
			list.BeginUpdate();
			list.Items.Clear();
			foreach (TreeNode node in item.Nodes)
			{
				CacheNode group = node as CacheNode;
				list.Items.Add(group == null ? new ListViewItem(node.Text)
					: new ListViewItem(new string[] { group.Text, group.ObjectCount.ToString(), group.TotalSize.ToString() }));
			}
			list.EndUpdate();
		}
	}
}
