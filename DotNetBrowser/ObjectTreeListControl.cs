/*
 * Shows any object as a three-column tree of name, display value and type. It reads dictionary
 * entries, session items and enumerable elements directly, and for any other object lists its
 * instance and static fields and properties found by reflection. ShowObject clears the tree and
 * builds the root plus two levels below it. Each later expansion fills in the grandchildren of the
 * node being opened, so visible nodes already show an expand button when they have children. Node
 * tags hold the underlying values that drive this lazy growth, and a right-click menu or
 * CopySelection copies the selected row's three cells as text.
 */
using   System;
using   System.Collections;
using   System.ComponentModel;
using   System.Drawing;
using   System.Reflection;
using   System.Windows.Forms;

using   System.Web.SessionState;

using   DevExpress.XtraTreeList;
using   DevExpress.XtraTreeList.Columns;
using   DevExpress.XtraTreeList.Nodes;

public sealed class ObjectTreeListControl : System.Windows.Forms.UserControl {

	private System.ComponentModel.IContainer components;

	private DevExpress.XtraTreeList.TreeList tl;
	private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
	private DevExpress.XtraTreeList.Columns.TreeListColumn colValue;
	private DevExpress.XtraTreeList.Columns.TreeListColumn colType;
	private System.Windows.Forms.ContextMenuStrip contextMenu;
	private System.Windows.Forms.ToolStripMenuItem copyDataToolStripMenuItem;
	private System.Windows.Forms.ImageList ail;
	/// <summary>
	/// Holds the node that had focus before a right-click moved focus to the clicked cell, so it
	/// can be restored if the menu closes without an item being chosen.
	/// </summary>
	private DevExpress.XtraTreeList.Nodes.TreeListNode _focusedNode;
	/// <summary>
	/// Created on first use by the cell-style handler and disposed together with the control.
	/// </summary>
	private Font _italicFont;

	public ObjectTreeListControl() {
		InitializeComponent();
	}

	/// <summary>
	/// These values double as indexes into the node image list, so node icons depend on this
	/// numbering.
	/// </summary>
	private enum MemberKind {
		Property = 1,
		PublicField = 2,
		ProtectedField = 3,
		PrivateField = 4
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		if (disposing && _italicFont != null) {
			_italicFont.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectTreeListControl));
		this.tl = new DevExpress.XtraTreeList.TreeList();
		this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
		this.colValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
		this.colType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
		this.ail = new System.Windows.Forms.ImageList(components);
		this.contextMenu = new System.Windows.Forms.ContextMenuStrip(components);
		this.copyDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		((System.ComponentModel.ISupportInitialize)(this.tl)).BeginInit();
		this.contextMenu.SuspendLayout();
		this.SuspendLayout();
		// 
		// tl
		// 
		this.tl.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.colName,
			this.colValue,
			this.colType});
		this.tl.Dock = System.Windows.Forms.DockStyle.Fill;
		this.tl.Location = new System.Drawing.Point(0, 0);
		this.tl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.tl.LookAndFeel.UseDefaultLookAndFeel = false;
		this.tl.LookAndFeel.UseWindowsXPTheme = true;
		this.tl.Name = "tl";
		this.tl.OptionsBehavior.Editable = false;
		this.tl.OptionsSelection.EnableAppearanceFocusedCell = false;
		this.tl.OptionsView.ShowIndicator = false;
		this.tl.SelectImageList = this.ail;
		this.tl.Size = new System.Drawing.Size(451, 296);
		this.tl.TabIndex = 0;
		this.tl.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.tl_NodeCellStyle);
		this.tl.MouseUp += delegate(object sender, MouseEventArgs e) {
			if (e.Button == System.Windows.Forms.MouseButtons.Right && ModifierKeys == Keys.None && tl.State == TreeListState.Regular) {
				Point point = tl.PointToClient(Control.MousePosition);
				TreeListHitInfo info = tl.CalcHitInfo(point);
				if (info.HitInfoType == HitInfoType.Cell) {
					_focusedNode = tl.FocusedNode;
					tl.FocusedNode = info.Node;
					contextMenu.Show(Control.MousePosition);
				}
			}
		};
		this.tl.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.TL_BeforeExpand);
		// 
		// colName
		// 
		this.colName.Caption = "Name";
		this.colName.FieldName = "Name";
		this.colName.Name = "colName";
		this.colName.OptionsColumn.AllowMove = false;
		this.colName.OptionsColumn.AllowSort = false;
		this.colName.Visible = true;
		this.colName.VisibleIndex = 0;
		// 
		// colValue
		// 
		this.colValue.Caption = "Value";
		this.colValue.FieldName = "Value";
		this.colValue.Name = "colValue";
		this.colValue.OptionsColumn.AllowMove = false;
		this.colValue.OptionsColumn.AllowSort = false;
		this.colValue.Visible = true;
		this.colValue.VisibleIndex = 1;
		// 
		// colType
		// 
		this.colType.Caption = "Type";
		this.colType.FieldName = "Type";
		this.colType.Name = "colType";
		this.colType.OptionsColumn.AllowMove = false;
		this.colType.OptionsColumn.AllowSort = false;
		this.colType.Visible = true;
		this.colType.VisibleIndex = 2;
		// 
		// ail
		// 
		this.ail.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ail.ImageStream")));
		this.ail.TransparentColor = System.Drawing.Color.Magenta;
		this.ail.Images.SetKeyName(0, "Text File.ico");
		this.ail.Images.SetKeyName(1, "MS_Bluesquare.ICO");
		this.ail.Images.SetKeyName(2, "properties.ico");
		this.ail.Images.SetKeyName(3, "Coke Can.ico");
		this.ail.Images.SetKeyName(4, "Skull.ico");
		// 
		// contextMenu
		// 
		this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.copyDataToolStripMenuItem
		});
		this.contextMenu.Name = "contextMenu";
		this.contextMenu.Size = new System.Drawing.Size(111, 26);
		this.contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.contextMenu_Closed);
		// 
		// copyDataToolStripMenuItem
		// 
		this.copyDataToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyDataToolStripMenuItem.Image")));
		this.copyDataToolStripMenuItem.Name = "copyDataToolStripMenuItem";
		this.copyDataToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
		this.copyDataToolStripMenuItem.Text = "Copy Data";
		this.copyDataToolStripMenuItem.Click += new System.EventHandler(this.copyDataToolStripMenuItem_Click);

		// 
		// ObjectTreeListControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.tl);
		this.Name = "DebugViewer";
		this.Size = new System.Drawing.Size(451, 296);
		((System.ComponentModel.ISupportInitialize)(this.tl)).EndInit();
		this.contextMenu.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	#region Node Creation

	/// <summary>
	/// Check to see if we're displaying an object or null, and build the
	/// tree accordingly.
	/// </summary>
	public void ShowObject(Object objToDisplay, String name) {

		// A null object leaves an empty tree rather than a root row showing "null".
		if (objToDisplay == null) {
			tl.ClearNodes();
			return;
		}

		this.CreateNewTree(objToDisplay, name);
	}

	/// <summary>
	/// Creates a new tree off of the root node.
	/// </summary>
	private void CreateNewTree(Object objToDisplay, String name) {
		try {
			// Batches node creation so the tree does not redraw for each appended node; the
			// finally block ends the batch even if reading a member throws.
			this.tl.BeginUnboundLoad();
			this.tl.ClearNodes();

			if (objToDisplay == null) {
				this.tl.EndUnboundLoad();
				return;
			}

			// Cell order must match the Name, Value, Type column order.
			string[] data = new string[] { name, this.GetSafeValue(objToDisplay), objToDisplay.GetType().ToString() };

			TreeListNode root = this.tl.AppendNode(data, null);
			root.ImageIndex = 0;
			root.SelectImageIndex = 0;
			root.Tag = objToDisplay;

			// Passing true builds the root's children and also their children, one level deeper
			// than is shown once the root expands.
			this.CreateChildNodes(root, true);

			root.Expanded = true;
		}
		finally {
			this.tl.EndUnboundLoad();
		}
	}

	/// <summary>
	/// Creates a new child tree node off of the root tree node.
	/// </summary>
	private void CreateChildNodes(TreeListNode rootNode, bool recursive) {
		// The tag must be non-null; every caller checks the tag first, except for dictionary
		// entries, whose boxed entry is never null.
		Object rootObject = rootNode.Tag;

		Type valueType = rootObject.GetType();

		// These types end a branch; without the string check a string, being enumerable, would
		// expand into one node per character.
		if (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(String) || valueType == typeof(Guid) || valueType == typeof(decimal)) {
			return;
		}

		//
		// handle dictionaries
		//
		if (rootNode.Tag is IDictionary) {
			IDictionary dict = ((IDictionary)rootNode.Tag);
			foreach(DictionaryEntry de in dict) {
				string[] data = new string[] {
					"[" + GetSafeValue(de.Key) + "]",
					GetSafeValue(de.Value),
					de.Value == null ? String.Empty : de.Value.GetType().ToString()
				};
				TreeListNode newRoot = tl.AppendNode(data, rootNode);
				newRoot.ImageIndex = 2;
				newRoot.SelectImageIndex = 2;
				// The tag is the whole entry, so expanding this node lists the entry's own fields
				// and properties rather than the members of the stored value.
				newRoot.Tag = de;

				if (recursive)	CreateChildNodes(newRoot, false);
			}			
		}
		else if (rootNode.Tag is SessionStateItemCollection) {
			// Handle session items, 
			// (We need to do this, because reflection doesn't show up 'private' props of Collection object)
			SessionStateItemCollection col = ((SessionStateItemCollection)rootNode.Tag);
			int i = 0;
			// Items are read by key, so each key is looked up again for the value cell and the
			// type cell.
			foreach(string key in col) {
				string[] data = new string[] {
					"[" + GetSafeValue(key) + "]",
					GetSafeValue(col[key]),
					col[key] == null ? "null" : col[key].GetType().ToString()
				};
				TreeListNode newRoot = tl.AppendNode(data, rootNode);
				newRoot.ImageIndex = 2;
				newRoot.SelectImageIndex = 2;
				newRoot.Tag = col[key];

				if (recursive && newRoot.Tag != null)	CreateChildNodes(newRoot, false);
				i++;
			}
		}
		else if (rootNode.Tag is IEnumerable) {
			// create child nodes for array, IEnumerable types 
			//	(We need to do this, because reflection doesn't show up 'private' props of Collection object)
			IEnumerable arr = (IEnumerable)rootNode.Tag;
			int i = 0;
			// Elements are labelled by position, so a three-element list yields [0], [1] and [2].
			foreach(object val in arr) {
				string[] data = new string[] {
					"[" + i.ToString() + "]",
					GetSafeValue( val ),
					( val == null ) ? String.Empty : val.GetType().ToString()
					};
				TreeListNode newRoot = tl.AppendNode(data, rootNode);
				newRoot.ImageIndex = 2;
				newRoot.SelectImageIndex = 2;
				newRoot.Tag = val;

				if (recursive && newRoot.Tag != null)
					CreateChildNodes(newRoot, false);

				i++;
			}
		} else {
			//
			// handle general class/struct etc
			//
			MemberInfo[] members = valueType.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy);

			// Only fields and properties produce rows; methods, events, constructors and nested
			// types reach the final continue.
			foreach( MemberInfo member in members ) {
				Object val = null;
				String type = null;
				MemberKind imageNdx = MemberKind.PublicField;

				if (member.MemberType == MemberTypes.Field) {
					imageNdx = MemberKind.PublicField;
					FieldInfo fiMem = (FieldInfo)member;
					if (fiMem.IsPrivate) {
						imageNdx = MemberKind.PrivateField;
						// Fields ending in __BackingField are skipped so an auto-property is not
						// listed twice, once as itself and once as its storage.
						if (member.Name.EndsWith("__BackingField")) continue;
					}
					else {
						// Protected and internal fields share one icon, and other non-private
						// fields count as public.
						if (fiMem.IsFamily || fiMem.IsAssembly) {
							imageNdx = MemberKind.ProtectedField;
						}
						else {
							imageNdx = MemberKind.PublicField;
						}
					}

					try {
						val = fiMem.GetValue(rootNode.Tag);
					} catch { 
						// A read failure becomes this string, which is a leaf type, so the row
						// cannot expand.
						val = "< UNREADABLE >";
					}
					type = fiMem.FieldType.ToString();
				}
				else if (member.MemberType == MemberTypes.Property) {
					imageNdx = MemberKind.Property;
					PropertyInfo propMem = (PropertyInfo)member;

					// Indexed properties need arguments to be read, so they get no row.
					if (propMem.GetIndexParameters().Length > 0)
						continue;

					try {
						val = propMem.GetValue(rootNode.Tag, null);
					} catch { 
						val = "< UNREADABLE >";
					}
					type = propMem.PropertyType.ToString();
				}
				else {
					continue;
				}

				string[] data = new string[] { member.Name, GetSafeValue(val), type };

				TreeListNode newRoot = tl.AppendNode(data, rootNode);
				// The kind picks the icon: 1 is a property, 2 a public field, 3 a protected or
				// internal field, and 4 a private field.
				newRoot.ImageIndex = (int)imageNdx;
				newRoot.SelectImageIndex = (int)imageNdx;
				newRoot.Tag = val;

				if (recursive && newRoot.Tag != null)
					CreateChildNodes(newRoot, false);
			}
		}
	}
	#endregion

	#region Utility
	/// <summary>
	/// Turns any value into display text without throwing. Null becomes "null", strings are quoted
	/// and escaped, collections show their count, and anything else uses ToString; a throwing
	/// ToString or Count gives "&lt; UNREADABLE &gt;".
	/// </summary>
	private string GetSafeValue(Object val) {
		String retval;
		try {
			if (val == null) {
				retval = "null";
			} else if (val is String) {
				// for strings, we need to escape \ \r \n and quote chars, so
				// that they look the same in the viewer scrolling text box,
				// as they do in the source code.
				String s = val as String;
				// For example, a, backslash, b, line feed becomes "a\\b\n" in quotes; doing
				// backslashes later would double the ones just added for CR, LF and quotes.
				s = s.Replace(@"\", @"\\");		// replace \ with \\ (nust be first!)
				s = s.Replace("\r", @"\r");		// replace CR with \r
				s = s.Replace("\n", @"\n");		// replace LF with \n
				s = s.Replace("\"", "\\\"");	// replace \" with \\"
				retval = "\"" + s + "\"";
			} else if (val is ICollection) {
				// For example, a three-element list shows "< 3 items >" instead of its type name.
				retval = String.Format("< {0} items >", ((ICollection)val).Count);
			} else {
				retval = val.ToString();
			}
		}
		catch {
			retval = "< UNREADABLE >";
		}
		return retval;
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Builds the child nodes of the nodes that are about to be shown.
	/// </summary>
	private void TL_BeforeExpand(object sender, BeforeExpandEventArgs e) {
		this.tl.BeginUnboundLoad();
		try {
			// Children of e.Node already exist; this fills in each child that has none yet,
			// keeping one hidden level ready so expand buttons appear correctly.
			foreach (TreeListNode n in e.Node.Nodes) {
				if (n.Nodes.Count == 0 && n.Tag != null) {
					this.CreateChildNodes(n, false);
				}
			}
		} finally {
			this.tl.EndUnboundLoad();
		}
	}
	#endregion

	private void copyDataToolStripMenuItem_Click(Object sender, EventArgs e) {
		// With nothing selected there is nothing to copy.
		if (tl.Selection.Count == 0) {
			return;
		}
		TreeListNode node = tl.Selection[0];

		// For example, a row with Count, 3 and System.Int32 copies as "Count = 3", a newline, then
		// "(System.Int32)".
		String dataString = String.Format("{0} = {1}\n({2})\n", node[0], node[1], node[2]);
		Clipboard.SetDataObject(dataString, true);
	}

	private void contextMenu_Closed(Object sender, ToolStripDropDownClosedEventArgs e) {
		// user hit escape or clicked outside menu, so restore original focused
		// node to prevent flashing on UI.
		if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked) {
			// Focus returns only when the menu is dismissed by Escape or a click elsewhere, not
			// after choosing an item.
			tl.FocusedNode = _focusedNode;
		}
	}

	/// <summary>
	/// Lets a host copy the selection without opening the menu; the handler ignores both arguments.
	/// </summary>
	public void CopySelection() {
		this.copyDataToolStripMenuItem_Click(null, null);
	}

	private void tl_NodeCellStyle(Object sender, GetCustomNodeCellStyleEventArgs e) {
		// Only the Value column is styled. A string whose text is null does not match, because
		// GetSafeValue wraps strings in quotes.
		if (e.Column.AbsoluteIndex != 1) {
			return;
		}

		// null values are drawn in italics, with one font made on first use.
		if (e.Node[1].ToString() == "null") {
			if (_italicFont == null) {
				_italicFont = new Font(e.Appearance.Font, FontStyle.Italic);
			}
			e.Appearance.Font = _italicFont;
		}
	}
}
