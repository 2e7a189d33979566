/*
 * Shows the metadata of one cache item in a WinForms panel as caption and value label pairs.
 * InitializeComponent lays these out with captions at x 9 and values at x 132, in rows 21 pixels
 * apart. LoadItem fills the value labels from the item's key and metadata. It also stores each
 * parent key in its link's Tag, so LoadItem must run before a parent link is clicked. Clicking a
 * parent link asks the hosting HostForm to select that key, and the key label's context menu
 * copies the displayed key.
 */
using Sydavan.Client;
namespace DotNetBrowser
{
	public sealed class ObjectInfoPanel : ItemPanelBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label statusCaption;
		private System.Windows.Forms.LinkLabel parent2Link;
		private System.Windows.Forms.LinkLabel parent1Link;
		private System.Windows.Forms.Label priorityValue;
		private System.Windows.Forms.Label replicationValue;
		private System.Windows.Forms.Label absoluteTimeoutValue;
		private System.Windows.Forms.Label timeoutValue;
		private System.Windows.Forms.Label sizeValue;
		private System.Windows.Forms.Label keyValue;
		private System.Windows.Forms.Label nameValue;
		private System.Windows.Forms.Label parent2Caption;
		private System.Windows.Forms.Label parent1Caption;
		private System.Windows.Forms.Label priorityCaption;
		private System.Windows.Forms.Label replicationCaption;
		private System.Windows.Forms.Label absoluteTimeoutCaption;
		private System.Windows.Forms.Label timeoutCaption;
		private System.Windows.Forms.Label sizeCaption;
		private System.Windows.Forms.Label keyCaption;
		private System.Windows.Forms.Label nameCaption;
		public System.Windows.Forms.Label statusValue;
		private System.Windows.Forms.ContextMenuStrip keyContextMenu;
		private System.Windows.Forms.ToolStripMenuItem copyKeyMenuItem;
		private System.Windows.Forms.Label backingStoreIntervalValue;
		private System.Windows.Forms.Label backingStoreModeValue;
		private System.Windows.Forms.Label backingStoreIntervalCaption;
		private System.Windows.Forms.Label backingStoreModeCaption;
		/// <summary>
		/// Holds the item from the latest LoadItem call; each call replaces it.
		/// </summary>
		private CacheItem cacheItem;
		public ObjectInfoPanel()
		{
			InitializeComponent();
		}
		/// <summary>
		/// keyContextMenu was built with the components container, so disposing the container also
		/// releases the menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			statusValue = new System.Windows.Forms.Label();
			statusCaption = new System.Windows.Forms.Label();
			parent2Link = new System.Windows.Forms.LinkLabel();
			parent1Link = new System.Windows.Forms.LinkLabel();
			priorityValue = new System.Windows.Forms.Label();
			replicationValue = new System.Windows.Forms.Label();
			absoluteTimeoutValue = new System.Windows.Forms.Label();
			timeoutValue = new System.Windows.Forms.Label();
			sizeValue = new System.Windows.Forms.Label();
			keyValue = new System.Windows.Forms.Label();
			keyContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
			copyKeyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			nameValue = new System.Windows.Forms.Label();
			parent2Caption = new System.Windows.Forms.Label();
			parent1Caption = new System.Windows.Forms.Label();
			priorityCaption = new System.Windows.Forms.Label();
			replicationCaption = new System.Windows.Forms.Label();
			absoluteTimeoutCaption = new System.Windows.Forms.Label();
			timeoutCaption = new System.Windows.Forms.Label();
			sizeCaption = new System.Windows.Forms.Label();
			keyCaption = new System.Windows.Forms.Label();
			nameCaption = new System.Windows.Forms.Label();
			backingStoreIntervalValue = new System.Windows.Forms.Label();
			backingStoreModeValue = new System.Windows.Forms.Label();
			backingStoreIntervalCaption = new System.Windows.Forms.Label();
			backingStoreModeCaption = new System.Windows.Forms.Label();
			keyContextMenu.SuspendLayout();
			base.SuspendLayout();
			statusValue.AutoSize = true;
			statusValue.Location = new System.Drawing.Point(132, 240);
			statusValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170712650);
			statusValue.Size = new System.Drawing.Size(53, 13);
			statusValue.TabIndex = 39;
			statusValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170717420);
			statusCaption.AutoSize = true;
			statusCaption.Location = new System.Drawing.Point(9, 240);
			statusCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170712633);
			statusCaption.Size = new System.Drawing.Size(68, 13);
			statusCaption.TabIndex = 38;
			statusCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170712616);
			parent2Link.AutoSize = true;
			parent2Link.Location = new System.Drawing.Point(132, 219);
			parent2Link.Name = DotNetBrowser.ResourceStrings.Lookup(1170712581);
			parent2Link.Size = new System.Drawing.Size(43, 13);
			parent2Link.TabIndex = 37;
			((System.Windows.Forms.Label)parent2Link).TabStop = true;
			parent2Link.Text = DotNetBrowser.ResourceStrings.Lookup(1170712819);
			parent2Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnParentLinkClicked);
			parent1Link.AutoSize = true;
			parent1Link.Location = new System.Drawing.Point(132, 198);
			parent1Link.Name = DotNetBrowser.ResourceStrings.Lookup(1170712805);
			parent1Link.Size = new System.Drawing.Size(43, 13);
			parent1Link.TabIndex = 36;
			((System.Windows.Forms.Label)parent1Link).TabStop = true;
			parent1Link.Text = DotNetBrowser.ResourceStrings.Lookup(1170712787);
			parent1Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnParentLinkClicked);
			priorityValue.AutoSize = true;
			priorityValue.Location = new System.Drawing.Point(132, 135);
			priorityValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170712773);
			priorityValue.Size = new System.Drawing.Size(37, 13);
			priorityValue.TabIndex = 35;
			priorityValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170712755);
			replicationValue.AutoSize = true;
			replicationValue.Location = new System.Drawing.Point(132, 114);
			replicationValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170712740);
			replicationValue.Size = new System.Drawing.Size(55, 13);
			replicationValue.TabIndex = 34;
			replicationValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170712735);
			absoluteTimeoutValue.AutoSize = true;
			absoluteTimeoutValue.Location = new System.Drawing.Point(132, 93);
			absoluteTimeoutValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170712717);
			absoluteTimeoutValue.Size = new System.Drawing.Size(64, 13);
			absoluteTimeoutValue.TabIndex = 33;
			absoluteTimeoutValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713464);
			timeoutValue.AutoSize = true;
			timeoutValue.Location = new System.Drawing.Point(132, 72);
			timeoutValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713429);
			timeoutValue.Size = new System.Drawing.Size(41, 13);
			timeoutValue.TabIndex = 32;
			timeoutValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713412);
			sizeValue.AutoSize = true;
			sizeValue.Location = new System.Drawing.Point(132, 51);
			sizeValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713398);
			sizeValue.Size = new System.Drawing.Size(25, 13);
			sizeValue.TabIndex = 31;
			sizeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713400);
			keyValue.AutoSize = true;
			keyValue.ContextMenuStrip = keyContextMenu;
			keyValue.Location = new System.Drawing.Point(132, 30);
			keyValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713389);
			keyValue.Size = new System.Drawing.Size(58, 13);
			keyValue.TabIndex = 30;
			keyValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713360);
			keyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { copyKeyMenuItem });
			keyContextMenu.Name = DotNetBrowser.ResourceStrings.Lookup(1170713358);
			keyContextMenu.Size = new System.Drawing.Size(111, 26);
			copyKeyMenuItem.Image = DotNetBrowser.Strings.GetBitmap6();
			copyKeyMenuItem.Name = DotNetBrowser.ResourceStrings.Lookup(1170715996);
			copyKeyMenuItem.Size = new System.Drawing.Size(110, 22);
			copyKeyMenuItem.Text = DotNetBrowser.ResourceStrings.Lookup(1170718254);
			copyKeyMenuItem.Click += new System.EventHandler(OnCopyKeyClick);
			nameValue.AutoSize = true;
			nameValue.Location = new System.Drawing.Point(132, 9);
			nameValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713593);
			nameValue.Size = new System.Drawing.Size(56, 13);
			nameValue.TabIndex = 29;
			nameValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713559);
			parent2Caption.AutoSize = true;
			parent2Caption.Location = new System.Drawing.Point(9, 219);
			parent2Caption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713543);
			parent2Caption.Size = new System.Drawing.Size(50, 13);
			parent2Caption.TabIndex = 28;
			parent2Caption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713526);
			parent1Caption.AutoSize = true;
			parent1Caption.Location = new System.Drawing.Point(9, 198);
			parent1Caption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713510);
			parent1Caption.Size = new System.Drawing.Size(50, 13);
			parent1Caption.TabIndex = 27;
			parent1Caption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713493);
			priorityCaption.AutoSize = true;
			priorityCaption.Location = new System.Drawing.Point(9, 135);
			priorityCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713477);
			priorityCaption.Size = new System.Drawing.Size(97, 13);
			priorityCaption.TabIndex = 26;
			priorityCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713203);
			replicationCaption.AutoSize = true;
			replicationCaption.Location = new System.Drawing.Point(9, 114);
			replicationCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713192);
			replicationCaption.Size = new System.Drawing.Size(91, 13);
			replicationCaption.TabIndex = 25;
			replicationCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713155);
			absoluteTimeoutCaption.AutoSize = true;
			absoluteTimeoutCaption.Location = new System.Drawing.Point(9, 93);
			absoluteTimeoutCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713146);
			absoluteTimeoutCaption.Size = new System.Drawing.Size(75, 13);
			absoluteTimeoutCaption.TabIndex = 24;
			absoluteTimeoutCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713133);
			timeoutCaption.AutoSize = true;
			timeoutCaption.Location = new System.Drawing.Point(9, 72);
			timeoutCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713113);
			timeoutCaption.Size = new System.Drawing.Size(48, 13);
			timeoutCaption.TabIndex = 23;
			timeoutCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713096);
			sizeCaption.AutoSize = true;
			sizeCaption.Location = new System.Drawing.Point(9, 51);
			sizeCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713337);
			sizeCaption.Size = new System.Drawing.Size(53, 13);
			sizeCaption.TabIndex = 22;
			sizeCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713323);
			keyCaption.AutoSize = true;
			keyCaption.Location = new System.Drawing.Point(9, 30);
			keyCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713306);
			keyCaption.Size = new System.Drawing.Size(25, 13);
			keyCaption.TabIndex = 21;
			keyCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170716243);
			nameCaption.AutoSize = true;
			nameCaption.Location = new System.Drawing.Point(9, 9);
			nameCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713293);
			nameCaption.Size = new System.Drawing.Size(72, 13);
			nameCaption.TabIndex = 20;
			nameCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713275);
			backingStoreIntervalValue.AutoSize = true;
			backingStoreIntervalValue.Location = new System.Drawing.Point(132, 177);
			backingStoreIntervalValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713256);
			backingStoreIntervalValue.Size = new System.Drawing.Size(108, 13);
			backingStoreIntervalValue.TabIndex = 43;
			backingStoreIntervalValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713226);
			backingStoreModeValue.AutoSize = true;
			backingStoreModeValue.Location = new System.Drawing.Point(132, 156);
			backingStoreModeValue.Name = DotNetBrowser.ResourceStrings.Lookup(1170713965);
			backingStoreModeValue.Size = new System.Drawing.Size(100, 13);
			backingStoreModeValue.TabIndex = 42;
			backingStoreModeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170713923);
			backingStoreIntervalCaption.AutoSize = true;
			backingStoreIntervalCaption.Location = new System.Drawing.Point(9, 177);
			backingStoreIntervalCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170713914);
			backingStoreIntervalCaption.Size = new System.Drawing.Size(115, 13);
			backingStoreIntervalCaption.TabIndex = 41;
			backingStoreIntervalCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713884);
			backingStoreModeCaption.AutoSize = true;
			backingStoreModeCaption.Location = new System.Drawing.Point(9, 156);
			backingStoreModeCaption.Name = DotNetBrowser.ResourceStrings.Lookup(1170714110);
			backingStoreModeCaption.Size = new System.Drawing.Size(107, 13);
			backingStoreModeCaption.TabIndex = 40;
			backingStoreModeCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170714068);
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.SystemColors.Window;
			BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			base.Controls.Add(backingStoreIntervalValue);
			base.Controls.Add(backingStoreModeValue);
			base.Controls.Add(backingStoreIntervalCaption);
			base.Controls.Add(backingStoreModeCaption);
			base.Controls.Add(statusValue);
			base.Controls.Add(statusCaption);
			base.Controls.Add(parent2Link);
			base.Controls.Add(parent1Link);
			base.Controls.Add(priorityValue);
			base.Controls.Add(replicationValue);
			base.Controls.Add(absoluteTimeoutValue);
			base.Controls.Add(timeoutValue);
			base.Controls.Add(sizeValue);
			base.Controls.Add(keyValue);
			base.Controls.Add(nameValue);
			base.Controls.Add(parent2Caption);
			base.Controls.Add(parent1Caption);
			base.Controls.Add(priorityCaption);
			base.Controls.Add(replicationCaption);
			base.Controls.Add(absoluteTimeoutCaption);
			base.Controls.Add(timeoutCaption);
			base.Controls.Add(sizeCaption);
			base.Controls.Add(keyCaption);
			base.Controls.Add(nameCaption);
			base.Name = DotNetBrowser.ResourceStrings.Lookup(1170714058);
			base.Size = new System.Drawing.Size(376, 305);
			keyContextMenu.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		/// <summary>
		/// Casts the item to CacheItem, so any other IStateItem type throws InvalidCastException.
		/// Every value label is overwritten on each call, which lets the panel be reused for item
		/// after item.
		/// </summary>
		public override void LoadItem(IStateItem item)
		{
			cacheItem = (CacheItem)item;
			string parentKey1, parentKey2;
			StateServerKey key = cacheItem.GetKey();
			// The name caption changes with the key kind, so one panel serves both session and
			// non-session keys.
			if (key.IsSessionKey)
			{
				nameCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170714021);
			}
			else
			{
				nameCaption.Text = DotNetBrowser.ResourceStrings.Lookup(1170713275);
			}
			// Without a key string, a fixed placeholder is shown instead of the item text.
			if (cacheItem.HasKeyString())
			{
				nameValue.Text = cacheItem.Text;
			}
			else
			{
				nameValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170714003);
			}
			keyValue.Text = DotNetBrowser.CacheItem.FormatKeyBytes(cacheItem.GetKey().ToByteArray());
			// Converts bytes to KB with two decimals, e.g. 1536 gives 1.5 and 1000 gives
			// 0.9765625, which rounds to 0.98.
			decimal sizeInKb = decimal.Round((decimal)cacheItem.GetMetadata().ObjectSize / new decimal(1024), 2);
			sizeValue.Text = sizeInKb.ToString();
			timeoutValue.Text = cacheItem.GetMetadata().TimeoutTimeSpan.ToString();
			// A zero timeout gets an extra suffix after the TimeSpan text "00:00:00".
			if (cacheItem.GetMetadata().TimeoutTimeSpan == System.TimeSpan.Zero)
			{
				timeoutValue.Text += DotNetBrowser.ResourceStrings.Lookup(1170713990);
			}
			absoluteTimeoutValue.Text = (cacheItem.GetMetadata().IsAbsoluteTimeout ? DotNetBrowser.ResourceStrings.Lookup(1170716133) : DotNetBrowser.ResourceStrings.Lookup(1170716147));
			replicationValue.Text = (cacheItem.GetMetadata().IsReplicationAllowed ? DotNetBrowser.ResourceStrings.Lookup(1170716125) : DotNetBrowser.ResourceStrings.Lookup(1170716118));
			priorityValue.Text = ((cacheItem.GetMetadata().PreemptionPriority == ObjectPreemptionPriority.High) ? DotNetBrowser.ResourceStrings.Lookup(1170716095) : DotNetBrowser.ResourceStrings.Lookup(1170716099));
			BackingStoreAsyncPolicy backingStoreMode = cacheItem.GetMetadata().BackingStoreMode;
			switch (backingStoreMode)
			{
			case BackingStoreAsyncPolicy.None:
				backingStoreModeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170716066);
				break;
			case BackingStoreAsyncPolicy.RefreshAhead:
				backingStoreModeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170716055);
				break;
			case BackingStoreAsyncPolicy.WriteBehind:
				backingStoreModeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170716035);
				break;
			// Any enum value not listed falls back to the same lookup used for the status label's
			// designer text.
			default:
				backingStoreModeValue.Text = DotNetBrowser.ResourceStrings.Lookup(1170717420);
				break;
			}
			backingStoreIntervalValue.Text = cacheItem.GetMetadata().BackingStoreInterval.ToString();
			// Shows the first parent as a key string when the display option allows it and one
			// exists, else as formatted key bytes. The Tag keeps the key for OnParentLinkClicked.
			if (cacheItem.GetMetadata().Parents.Count > 0)
			{
				parentKey1 = null;
				if (DotNetBrowser.DisplayOptions.GetShowKeyStrings(true))
				{
					parentKey1 = cacheItem.GetMetadata().Parents[0].GetKeyString();
				}
				if (parentKey1 != null)
				{
					parent1Link.Text = parentKey1;
				}
				else
				{
					parent1Link.Text = DotNetBrowser.CacheItem.FormatKeyBytes(cacheItem.GetMetadata().Parents[0].ToByteArray());
				}
				parent1Link.Enabled = true;
				parent1Link.Tag = cacheItem.GetMetadata().Parents[0];
			}
			else
			{
				parent1Link.Text = DotNetBrowser.ResourceStrings.Lookup(1170714003);
				parent1Link.Enabled = false;
				parent1Link.Tag = null;
			}
			// The early return skips the reset below. With fewer than two parents, the link is
			// disabled and its Tag cleared, so no key from an earlier item lingers.
			if (cacheItem.GetMetadata().Parents.Count > 1)
			{
				parentKey2 = null;
				if (DotNetBrowser.DisplayOptions.GetShowKeyStrings(true))
				{
					parentKey2 = cacheItem.GetMetadata().Parents[1].GetKeyString();
				}
				if (parentKey2 != null)
				{
					parent2Link.Text = parentKey2;
				}
				else
				{
					parent2Link.Text = DotNetBrowser.CacheItem.FormatKeyBytes(cacheItem.GetMetadata().Parents[1].ToByteArray());
				}
				parent2Link.Enabled = true;
				parent2Link.Tag = cacheItem.GetMetadata().Parents[1];
				return;
			}
			parent2Link.Text = DotNetBrowser.ResourceStrings.Lookup(1170714003);
			parent2Link.Enabled = false;
			parent2Link.Tag = null;
		}
		/// <summary>
		/// Shared by both parent links. It reads the key from the Tag set in LoadItem, and it
		/// expects the parent form to be a HostForm. When SelectObject reports no match, an
		/// information box is shown.
		/// </summary>
		private void OnParentLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs args)
		{
			System.Windows.Forms.LinkLabel link = (System.Windows.Forms.LinkLabel)sender;
			StateServerKey parentKey = (StateServerKey)link.Tag;
			DotNetBrowser.HostForm hostForm = base.ParentForm as DotNetBrowser.HostForm;
			bool found = hostForm.SelectObject(parentKey);
			if (!found)
			{
				System.Windows.Forms.MessageBox.Show(DotNetBrowser.Strings.GetString7(), DotNetBrowser.Strings.GetString5(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}
		/// <summary>
		/// Copies the formatted key text set by LoadItem. Passing true keeps the data on the
		/// clipboard after the application exits.
		/// </summary>
		private void OnCopyKeyClick(object sender, System.EventArgs args)
		{
			System.Windows.Forms.Clipboard.SetDataObject(keyValue.Text, true);
		}
	}
}
