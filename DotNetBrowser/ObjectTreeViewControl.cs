using   System;
using   System.Collections;
using   System.Reflection;
using   System.Web.SessionState;
using   System.ComponentModel;
using   System.Windows.Forms;

/// <summary>
/// A simpler tree that shows one line of text per node and lists only public instance properties
/// for general objects.
/// </summary>
public sealed class ObjectTreeViewControl : System.Windows.Forms.UserControl {
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.TreeView treeView1;
	private Object _dataObject;

	public ObjectTreeViewControl() {
		InitializeComponent();
	}

	protected override void Dispose(bool disposing) {
		if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent() {
		this.treeView1 = new System.Windows.Forms.TreeView();
		this.SuspendLayout();
	
		// treeView1
		this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.treeView1.Location = new System.Drawing.Point(0, 0);
		this.treeView1.Name = "treeView1";
		this.treeView1.Size = new System.Drawing.Size(433, 337);
		this.treeView1.TabIndex = 0;
		this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpand);
	
		// ObjectTreeViewControl
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.treeView1);
		this.Name = "DebugViewer";
		this.Size = new System.Drawing.Size(433, 337);
		this.ResumeLayout(false);		
	}

	/// <summary>
	/// Method to return the DataObject to the calling windows (in case of editing lists etc)
	/// </summary>
	public Object GetRootObject() {
		return this._dataObject;
	}

	private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
		foreach (TreeNode n in e.Node.Nodes) {
			if (n.Nodes.Count == 0 && n.Tag != null) {
				this.CreateChildNodes(n, false);
			}
		}
	}

	public void SetRootObject(Object objToDisplay) {
		this._dataObject = objToDisplay;
		this.CreateNewTree();
	}

	private void CreateNewTree() {
		this.treeView1.Nodes.Clear();
		if (this._dataObject == null) {
			return;
		}

		TreeNode root = new TreeNode();
		root.Tag = this._dataObject;
		// The root's text is the type name, then a colon, then the value.
		root.Text = this._dataObject.GetType().ToString() + ": " + this.GetSafeValue(this._dataObject);
		this.treeView1.Nodes.Add(root);

		this.CreateChildNodes(root, true);

		root.Expand();
	}

	/// <summary>
	/// Creates a new child tree node off of the root tree node.
	/// </summary>
	private void CreateChildNodes(TreeNode rootNode, bool recursive) {
		Type valueType = rootNode.Tag.GetType();

		// Enums, Guid and decimal are not excluded here, so they are expanded through their
		// properties.
		if (valueType.IsPrimitive) {
			return;
		}

		// If this is a string we must treat it specially, because it is a collection
		// but we don't want to expand it because it ain't wise.
		if (valueType == typeof(String)) {
			return;
		}

		//
		// handle dictionaries
		//
		if (rootNode.Tag is IDictionary) {
			IDictionary dict = ((IDictionary)rootNode.Tag);
			foreach(DictionaryEntry de in dict) {
				TreeNode newRoot = new TreeNode();
				// The Tag is the DictionaryEntry, so expanding it lists its Key and Value.
				newRoot.Tag = de;
				newRoot.Text = String.Format("[{0}] ({1}): {2}", GetSafeValue(de.Key), de.Value == null ? "null" : de.Value.GetType().ToString(), GetSafeValue(de.Value));
				// Children are built before the node is added to its parent; this works because
				// each TreeNode keeps its own Nodes collection.
				if (recursive) this.CreateChildNodes(newRoot, false);
				rootNode.Nodes.Add(newRoot);
			}			
		}
		else if (rootNode.Tag is SessionStateItemCollection) {
			// Handle session items, 
			// (We need to do this, because reflection doesn't show up 'private' props of Collection object)
			SessionStateItemCollection col = ((SessionStateItemCollection)rootNode.Tag);
			int i = 0;
			foreach(string key in col) {
				TreeNode newRoot = new TreeNode();
				newRoot.Tag = col[key];
				newRoot.Text = String.Format("[{0}] ({1}): {2}", GetSafeValue(key), col[key] == null ? "null" : col[key].GetType().ToString(), GetSafeValue(col[key]));
				if (recursive && newRoot.Tag != null)
					this.CreateChildNodes(newRoot, false);
				rootNode.Nodes.Add(newRoot);
				i++;
			}
		}
		else if (rootNode.Tag is IEnumerable) {
			// create child nodes for array, IEnumerable types 
			//	(We need to do this, because reflection doesn't show up 'private' props of Collection object)
			IEnumerable arr = (IEnumerable)rootNode.Tag;
			int i = 0;
			foreach(object val in arr) {
				TreeNode newRoot = new TreeNode();
				newRoot.Tag = val;
				newRoot.Text = String.Format("[{0}] ({1}): {2}", i, val == null ? "null" : val.GetType().ToString(), GetSafeValue(val));
				if (recursive && newRoot.Tag != null)
					this.CreateChildNodes(newRoot, false);
				rootNode.Nodes.Add(newRoot);
				i++;
			}
		} else {
			//
			// handle general class/struct etc
			//
			PropertyInfo[] props = valueType.GetProperties();
			foreach(PropertyInfo info in props) {
				if (info.GetIndexParameters().Length > 0) {
					continue;
				}
				TreeNode newRoot = new TreeNode();
				try {
					newRoot.Tag = info.GetValue(rootNode.Tag, null);
				} catch { 
					// A failed read stores the placeholder string as the Tag, which then becomes a
					// leaf that cannot be expanded.
					newRoot.Tag = "< UNREADABLE >";
				}
				newRoot.Text = String.Format("{0} ({1}): {2}", info.Name, info.PropertyType, GetSafeValue(newRoot.Tag));
				if (recursive && newRoot.Tag != null)
					this.CreateChildNodes(newRoot, false);
				rootNode.Nodes.Add(newRoot);
			}
		}
	}

	private String GetSafeValue(Object val) {
		if (val == null) {
			return "null";
		}
		// LF is not escaped here, unlike in ObjectTreeListControl, so values that contain newlines
		// keep their raw line breaks.
		if (val is String) {
			String s = val as String;

			// replace \ with \\  (nust be first!)
			s = s.Replace(@"\", @"\\");	
			// replace CR with \r
			s = s.Replace("\r", @"\r");
			// replace \" with \\"
			s = s.Replace("\"", "\\\"");

			return "\"" + s + "\"";
		}
		if (val is ICollection) {
			return String.Format("< {0} items >", ((ICollection)val).Count);
		}
		return val.ToString();
	}
}
