/*
 * Lists the user-added assemblies that are loaded in the current AppDomain and lets the user add
 * DLL files through a file dialog or flag listed entries for removal. The entries live in the
 * dictionary returned by HostForm.GetUserAssemblies(), keyed by assembly full name; this form
 * reads it to fill the list and writes to it on add and remove. Static fields keep the last
 * position, size, browse folder and sort state across every instance of the form. The owner must
 * be a HostForm, whose tool strip item is shown on load and hidden on closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DotNetBrowser;

public sealed partial class MainForm : Form
{
    /// <summary>
    /// Point.Empty means no instance has been closed yet, so MainForm_Load computes a default
    /// position instead of restoring the saved one.
    /// </summary>
    private static Point FormUserLocation = Point.Empty;
    private static Size FormUserSize;

    private static string UserAssemblyDir = null;
    private static int sortColumn = 0;
    private static SortOrder order = SortOrder.None;
    /// <summary>
    /// Raised from buttonAdd_Click; subscribers are attached and detached only through the two
    /// static methods below.
    /// </summary>
    private static EventHandler UserAssemblyChanged;

    public MainForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so concurrent add and remove calls do not
    /// race when the delegate is combined.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void AddAssemblyListChangedHandler(EventHandler handler)
    {
        UserAssemblyChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void RemoveAssemblyListChangedHandler(EventHandler handler)
    {
        UserAssemblyChanged -= handler;
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
        HostForm owner = this.Owner as HostForm;
        owner.SetUserAssemblyToolStripVisible(true);
        // Aligns the form's right edge with the owner's right edge, just below the owner's
        // non-client area. Example: owner at (100,50), width 800, height 600, client height 562,
        // Margin.Right and Margin.Bottom 3, form width 467 gives X = 897 - 467 = 430 and Y = 50 +
        // (600 - 562 - 3) = 85.
        if (FormUserLocation.IsEmpty)
        {
            Point CurrPoint = owner.Location;
            int AdjustBy = CurrPoint.X + owner.Width;
            AdjustBy -= owner.Margin.Right;
            int top = owner.Location.Y + (owner.Height - owner.ClientRectangle.Height - owner.Margin.Bottom);
            Point newPoint = new Point(AdjustBy - this.Width, top);
            this.Location = newPoint;
        }
        else
        {
            this.Location = FormUserLocation;
            this.Size = FormUserSize;
        }
        FillAssemblyList();
    }

    /// <summary>
    /// Rebuilds the list from scratch. An assembly appears only if it is loaded in the domain, its
    /// full name is a key in the user dictionary, and that entry is not flagged for removal.
    /// </summary>
    private void FillAssemblyList()
    {
        assemblyList.Items.Clear();
        Assembly[] assy = AppDomain.CurrentDomain.GetAssemblies();
        foreach (Assembly assembly in assy)
        {
            // A dynamic assembly (e.g. the one XmlSerializer makes for Config) has no Location and
            // is never a user assembly.
            if (assembly.IsDynamic)
                continue;
            string[] row = new string[assemblyList.Columns.Count];
            row[0] = assembly.GetName().Name;
            row[1] = assembly.GetName().Version.ToString();
            row[2] = assembly.Location;
            ListViewItem assemblyItem = new ListViewItem(row);
            assemblyItem.ToolTipText = assembly.FullName;
            // The full name is stored so buttonRemove_Click can look up the dictionary entry.
            assemblyItem.Tag = assembly.FullName;
            if (HostForm.GetUserAssemblies().ContainsKey(assembly.FullName))
            {
                if (!HostForm.GetUserAssemblies()[assembly.FullName].IsMarkedForRemoval())
                {
                    assemblyItem.ImageIndex = 0;
                    assemblyList.Items.Add(assemblyItem);
                }
            }
        }
    }

    /// <summary>
    /// Stores the bounds in the static fields so the next instance reopens with the same placement
    /// and size.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        (Owner as HostForm).SetUserAssemblyToolStripVisible(false);
        FormUserLocation = this.Location;
        FormUserSize = this.Size;
    }

    private void buttonAdd_Click(object sender, EventArgs e)
    {
        // On the first use, browsing starts in the runtime directory.
        if (UserAssemblyDir == null)
        {
            UserAssemblyDir = RuntimeEnvironment.GetRuntimeDirectory();
        }
        openFileDialog.InitialDirectory = UserAssemblyDir;

        if (openFileDialog.ShowDialog() == DialogResult.OK)
        {
            foreach (string fileName in openFileDialog.FileNames)
            {
                FileInfo assemblyFile = new FileInfo(fileName);
                try
                {
                    // If an unflagged entry with the same full name already exists, Add throws,
                    // and the general catch below reports it.
                    Assembly assembly = Assembly.LoadFrom(fileName);
                    // An entry only flagged for removal gives way to the one added again.
                    if (HostForm.GetUserAssemblies().ContainsKey(assembly.FullName) && HostForm.GetUserAssemblies()[assembly.FullName].IsMarkedForRemoval())
                        HostForm.GetUserAssemblies().Remove(assembly.FullName);
                    HostForm.GetUserAssemblies().Add(assembly.FullName, new UserAssembly(assembly, fileName, false));
                }
                catch (BadImageFormatException)
                {
                    // For a file that is not a valid assembly, continue skips the directory update
                    // below.
                    MessageBox.Show(string.Format(Strings.GetString12(), assemblyFile.Name),
                        Strings.GetString13(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    continue; // with next fileName
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, Strings.GetString13(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // This runs after a successful load and also after a failure caught by the general
                // handler.
                UserAssemblyDir = assemblyFile.DirectoryName; // Skip Runtime dir at first dialog start.
            }
            FillAssemblyList();
        }
        // Raised whether the dialog was confirmed or cancelled.
        UserAssemblyChanged(this, new EventArgs()); // either user canceled dialog or not
    }

    /// <summary>
    /// Removal only flags the dictionary entry and drops the row; the assembly stays loaded. The
    /// information message is shown once, only if at least one entry was flagged.
    /// </summary>
    private void buttonRemove_Click(object sender, EventArgs e)
    {
        int removed = 0;
        foreach (ListViewItem lvi in assemblyList.SelectedItems)
        {
            if (HostForm.GetUserAssemblies().ContainsKey(lvi.Tag.ToString()))
            {
                HostForm.GetUserAssemblies()[lvi.Tag.ToString()].SetMarkedForRemoval(true);
                lvi.Remove();
                removed++;
            }
            else
            {
                MessageBox.Show(string.Format(Strings.GetString15(), lvi.Text),
                    Strings.GetString28(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        if (removed > 0)
        {
            MessageBox.Show(Strings.GetString3(), Strings.GetString28(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    private void MainForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
        Help.ShowHelp(this, "AssemblyVerification.chm", HelpNavigator.Topic, "html/AssemblyVerification_Main.htm");
    }

    private void listViewAssemblies_ColumnClick(object sender, ColumnClickEventArgs e)
    {
        // Clicking the current column toggles the direction, and a different column starts
        // ascending. Example: starting at column 0 with None, a click on 0 gives Ascending,
        // another click on 0 gives Descending, and a click on 2 gives Ascending.
        if (e.Column == sortColumn)
        {
            if (order == SortOrder.Ascending)
            {
                // Reverse sort order.
                order = SortOrder.Descending;
            }
            else
            {
                order = SortOrder.Ascending;
            }
        }
        else // Set to default.
        {
            order = SortOrder.Ascending;
        }
        sortColumn = e.Column;
        // Assigning a new comparer makes the ListView sort its items again.
        assemblyList.ListViewItemSorter = new ItemComparer(sortColumn, order, assemblyList);
    }
}
