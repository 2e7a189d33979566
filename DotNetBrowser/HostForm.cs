using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sydavan.Client;

namespace DotNetBrowser
{
	/// <summary>
	/// Main window: the store tree on the left, the panel of the selected node on the right, and a
	/// tool strip for back, forward, refresh, clear all and the user assemblies window. Window layout
	/// and user assembly paths are kept in Config.
	/// </summary>
	public class HostForm : Form
	{
		/// <summary>
		/// User assemblies by full name (by path while the file cannot be loaded), shared with
		/// MainForm and used to resolve the types of stored objects.
		/// </summary>
		private static Dictionary<string, UserAssembly> s_userAssemblies = new Dictionary<string, UserAssembly>();

		private ToolStrip toolStrip;
		private ToolStripButton backButton;
		private ToolStripButton forwardButton;
		private ToolStripButton refreshButton;
		private ToolStripButton clearAllButton;
		private ToolStripButton userAssembliesButton;
		private SplitContainer split;
		private TreeView tree;
		private ImageList treeImages;

		private Config _config;
		private NavigationHistory history;
		private RootNode root;
		private MainForm userAssembliesForm;
		/// <summary>
		/// Set while back or forward selects a node, so that the selection is not pushed again.
		/// </summary>
		private bool navigating;

		public HostForm()
		{
			InitializeComponent();
			history = new NavigationHistory(backButton, forwardButton);

			_config = Config.Load();
			foreach (string path in _config.UserAssemblyPaths)
			{
				try
				{
					Assembly assembly = Assembly.LoadFrom(path);
					s_userAssemblies[assembly.FullName] = new UserAssembly(assembly, path, false);
				}
				catch (Exception e) when (e is IOException || e is BadImageFormatException)
				{
					// Kept, so that the path is saved again; it is tried once more at the next start.
					s_userAssemblies[path] = new UserAssembly(null, path, true);
				}
			}
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
			MainForm.AddAssemblyListChangedHandler(OnUserAssembliesChanged);

			// Same rules as the console: the saved size only if it fits the screen, the tree width
			// only if it is narrower than the window.
			if (_config.WindowWidth < Screen.PrimaryScreen.Bounds.Width && _config.WindowHeight < Screen.PrimaryScreen.Bounds.Height)
			{
				Width = _config.WindowWidth;
				Height = _config.WindowHeight;
			}
			if (_config.TreeWidth < Width)
				split.SplitterDistance = _config.TreeWidth;
			WindowState = _config.WindowState == FormWindowState.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;
		}

		public static Dictionary<string, UserAssembly> GetUserAssemblies()
		{
			return s_userAssemblies;
		}

		/// <summary>
		/// Called by MainForm when it opens (true) and closes (false).
		/// </summary>
		public void SetUserAssemblyToolStripVisible(bool visible)
		{
			userAssembliesButton.Checked = visible;
			if (!visible)
				userAssembliesForm = null;
		}

		/// <summary>
		/// Selects the object with this key in the tree; false when the tree holds no such object.
		/// </summary>
		public bool SelectObject(StateServerKey key)
		{
			if (root == null)
				return false;
			foreach (TreeNode group in root.Nodes)
			{
				foreach (TreeNode node in group.Nodes)
				{
					StateServerKey k = ((CacheItem)node).GetKey();
					if (k.AppId == key.AppId && Convert.ToBase64String(k.ToByteArray()) == Convert.ToBase64String(key.ToByteArray()))
					{
						tree.SelectedNode = node;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the tree from the store; the history starts again.
		/// </summary>
		private void RefreshTree()
		{
			if (root == null)
				root = new RootNode(tree, this);
			history.Reset();
			root.PopulateAsync();
		}

		/// <summary>
		/// The tree is built only while the host check passes: at start, once the window is up, and
		/// on each refresh.
		/// </summary>
		private void CheckHost()
		{
			if (DisplayOptions.CheckHostConfiguration())
				RefreshTree();
		}

		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (!navigating)
				history.Push(e.Node);
			IStateItem item = e.Node as IStateItem;
			if (item == null)
				return;
			ItemPanelBase panel = item.GetContentCache();
			if (!split.Panel2.Controls.Contains(panel))
			{
				split.Panel2.Controls.Clear();
				panel.Dock = DockStyle.Fill;
				split.Panel2.Controls.Add(panel);
			}
			panel.ShowItem(item);
		}

		private void Navigate(TreeNode node)
		{
			navigating = true;
			try
			{
				tree.SelectedNode = node;
			}
			finally
			{
				navigating = false;
			}
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			Navigate(history.GoBack());
		}

		private void forwardButton_Click(object sender, EventArgs e)
		{
			Navigate(history.GoForward());
		}

		private void clearAllButton_Click(object sender, EventArgs e)
		{
			if (root != null && root.ConfirmClearAll())
				RefreshTree();
		}

		private void userAssembliesButton_Click(object sender, EventArgs e)
		{
			if (userAssembliesForm != null)
				userAssembliesForm.Close();
			else
			{
				userAssembliesForm = new MainForm();
				userAssembliesForm.Show(this);
			}
		}

		private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			UserAssembly userAssembly;
			return s_userAssemblies.TryGetValue(args.Name, out userAssembly) ? userAssembly.GetAssembly() : null;
		}

		/// <summary>
		/// Keeps Config's list in step with the user assemblies that are not marked for removal.
		/// </summary>
		private void OnUserAssembliesChanged(object sender, EventArgs e)
		{
			_config.UserAssemblyPaths.Clear();
			foreach (UserAssembly userAssembly in s_userAssemblies.Values)
			{
				if (!userAssembly.IsMarkedForRemoval())
					_config.UserAssemblyPaths.Add(userAssembly.GetPath());
			}
		}

		private void HostForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			OnUserAssembliesChanged(this, EventArgs.Empty);
			MainForm.RemoveAssemblyListChangedHandler(OnUserAssembliesChanged);
			AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
			// As in the console: size and tree width only from the Normal state.
			if (WindowState == FormWindowState.Normal)
			{
				_config.WindowWidth = Width;
				_config.WindowHeight = Height;
				_config.TreeWidth = split.SplitterDistance;
			}
			if (WindowState != FormWindowState.Minimized)
				_config.WindowState = WindowState;
			_config.Save();
		}

		private void InitializeComponent()
		{
			this.toolStrip = new ToolStrip();
			this.backButton = new ToolStripButton("Back");
			this.forwardButton = new ToolStripButton("Forward");
			this.refreshButton = new ToolStripButton("Refresh");
			this.clearAllButton = new ToolStripButton("Clear All");
			this.userAssembliesButton = new ToolStripButton("User Assemblies");
			this.split = new SplitContainer();
			this.tree = new TreeView();
			this.treeImages = new ImageList();
			this.split.Panel1.SuspendLayout();
			this.split.SuspendLayout();
			this.SuspendLayout();
			this.toolStrip.Items.AddRange(new ToolStripItem[] { backButton, forwardButton, refreshButton, clearAllButton, userAssembliesButton });
			this.backButton.Click += new EventHandler(this.backButton_Click);
			this.forwardButton.Click += new EventHandler(this.forwardButton_Click);
			this.refreshButton.Click += delegate { CheckHost(); };
			this.clearAllButton.Click += new EventHandler(this.clearAllButton_Click);
			this.userAssembliesButton.Click += new EventHandler(this.userAssembliesButton_Click);
			// Blank placeholders: 0 the root, 4 an object that is no longer in the store.
			for (int i = 0; i < 5; i++)
				this.treeImages.Images.Add(new Bitmap(16, 16));
			this.tree.Dock = DockStyle.Fill;
			this.tree.HideSelection = false;
			this.tree.ImageList = this.treeImages;
			this.tree.AfterSelect += new TreeViewEventHandler(this.tree_AfterSelect);
			this.split.Dock = DockStyle.Fill;
			this.split.Panel1.Controls.Add(this.tree);
			this.split.FixedPanel = FixedPanel.Panel1;
			this.ClientSize = new Size(1016, 606);
			this.Controls.Add(this.split);
			this.Controls.Add(this.toolStrip);
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = Application.ProductName;
			this.Shown += delegate { CheckHost(); };
			this.FormClosing += new FormClosingEventHandler(this.HostForm_FormClosing);
			this.split.Panel1.ResumeLayout(false);
			this.split.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
