// Stand-in for DevExpress.XtraTreeList (not served): the members the store browser (001) calls, on a
// WinForms TreeView. Each node holds one value per column; a node shows its visible column values
// side by side, and NodeCellStyle decides the node's font.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum TreeListState { Regular, NodesLoading }

    public enum HitInfoType { None, Cell }

    public sealed class TreeListHitInfo
    {
        public HitInfoType HitInfoType;
        public TreeListNode Node;
    }

    public sealed class BeforeExpandEventArgs : EventArgs
    {
        public TreeListNode Node;
    }

    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

    public sealed class GetCustomNodeCellStyleEventArgs : EventArgs
    {
        public TreeListColumn Column;
        public TreeListNode Node;
        public AppearanceObject Appearance;
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    public sealed class TreeListColumnCollection : List<TreeListColumn>
    {
        public new void AddRange(IEnumerable<TreeListColumn> columns)
        {
            foreach (TreeListColumn c in columns)
            {
                c.AbsoluteIndex = Count;
                Add(c);
            }
        }
    }

    public sealed class TreeListOptionsBehavior { public bool Editable { get; set; } }
    public sealed class TreeListOptionsSelection { public bool EnableAppearanceFocusedCell { get; set; } }
    public sealed class TreeListOptionsView { public bool ShowIndicator { get; set; } }

    public class TreeList : TreeView, ISupportInitialize
    {
        int loads;
        public readonly TreeListColumnCollection Columns = new TreeListColumnCollection();
        public readonly UserLookAndFeel LookAndFeel = new UserLookAndFeel();
        public readonly TreeListOptionsBehavior OptionsBehavior = new TreeListOptionsBehavior();
        public readonly TreeListOptionsSelection OptionsSelection = new TreeListOptionsSelection();
        public readonly TreeListOptionsView OptionsView = new TreeListOptionsView();

        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public new event BeforeExpandEventHandler BeforeExpand;

        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { LabelEdit = OptionsBehavior.Editable; EndUpdate(); }

        public ImageList SelectImageList { get { return ImageList; } set { ImageList = value; } }

        public TreeListState State { get { return loads > 0 ? TreeListState.NodesLoading : TreeListState.Regular; } }

        public TreeListNode FocusedNode
        {
            get { return (TreeListNode)SelectedNode; }
            set { SelectedNode = value; }
        }

        public IList<TreeListNode> Selection
        {
            // This stub holds at most the focused node, while the DevExpress TreeList can hold
            // several selected nodes when multiple selection is turned on.
            get { return SelectedNode == null ? new TreeListNode[0] : new[] { (TreeListNode)SelectedNode }; }
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            TreeViewHitTestInfo hit = HitTest(pt);
            TreeListHitInfo info = new TreeListHitInfo();
            info.Node = (TreeListNode)hit.Node;
            // Only a hit on a node's label counts as a cell in this stub, and every other spot
            // gives None; the DevExpress TreeList tells many more hit kinds apart, such as column
            // headers and expand buttons.
            info.HitInfoType = hit.Node != null && hit.Location == TreeViewHitTestLocations.Label ? HitInfoType.Cell : HitInfoType.None;
            return info;
        }

        public void ClearNodes() { Nodes.Clear(); }

        public void BeginUnboundLoad()
        {
            loads++;
            BeginUpdate();
        }

        /// <summary>Ends one BeginUnboundLoad; a call with no load open does nothing.</summary>
        public void EndUnboundLoad()
        {
            if (loads == 0)
                return;
            loads--;
            EndUpdate();
        }

        /// <summary>Adds a node holding one value per column (an object[] or string[]) under parent, or as a root when parent is null.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parent)
        {
            TreeListNode node = new TreeListNode((object[])nodeData);
            (parent == null ? Nodes : parent.Nodes).Add(node);
            node.Text = CellText(node);
            // This stub raises NodeCellStyle once per column when the node is appended, and a
            // changed font then applies to the whole node; DevExpress raises it for each cell as
            // that cell is drawn and styles only that cell.
            if (NodeCellStyle != null)
            {
                foreach (TreeListColumn c in Columns)
                {
                    GetCustomNodeCellStyleEventArgs e = new GetCustomNodeCellStyleEventArgs();
                    e.Column = c;
                    e.Node = node;
                    e.Appearance = new AppearanceObject(node.NodeFont ?? Font);
                    NodeCellStyle(this, e);
                    if (!e.Appearance.Font.Equals(node.NodeFont ?? Font))
                        node.NodeFont = e.Appearance.Font;
                }
            }
            return node;
        }

        string CellText(TreeListNode node)
        {
            List<TreeListColumn> visible = Columns.FindAll(c => c.Visible);
            visible.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            List<string> cells = new List<string>();
            foreach (TreeListColumn c in visible)
                cells.Add(Convert.ToString(node[c.AbsoluteIndex]));
            return string.Join("  |  ", cells.ToArray());
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (BeforeExpand != null)
            {
                BeforeExpandEventArgs args = new BeforeExpandEventArgs();
                args.Node = (TreeListNode)e.Node;
                BeforeExpand(this, args);
            }
            base.OnBeforeExpand(e);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public sealed class OptionsColumn
    {
        public bool AllowMove { get; set; }
        public bool AllowSort { get; set; }
    }

    public class TreeListColumn
    {
        public readonly OptionsColumn OptionsColumn = new OptionsColumn();
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int AbsoluteIndex { get; internal set; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        readonly object[] values;

        public TreeListNode(object[] values) { this.values = values; }

        /// <summary>The value of a column, named by its index or by the column itself.</summary>
        public object this[object columnId]
        {
            get
            {
                TreeListColumn c = columnId as TreeListColumn;
                return values[c != null ? c.AbsoluteIndex : (int)columnId];
            }
        }

        public int SelectImageIndex { get { return SelectedImageIndex; } set { SelectedImageIndex = value; } }

        public bool Expanded
        {
            get { return IsExpanded; }
            set { if (value) Expand(); else Collapse(); }
        }
    }
}

namespace DevExpress.Utils
{
    public sealed class AppearanceObject
    {
        public AppearanceObject(Font font) { Font = font; }
        public Font Font { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, Style3D }

    public sealed class UserLookAndFeel
    {
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
        public bool UseWindowsXPTheme { get; set; }
    }
}
