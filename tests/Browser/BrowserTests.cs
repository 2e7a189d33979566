/*
 * xUnit tests that drive the store browser's forms and inspector controls in-process, reaching
 * their private fields, methods and types through reflection instead of real clicks. The tests
 * share the server fixture with the other classes of the "server" collection. Any test that
 * changes the process-wide server address or the licence state puts it back in a finally block.
 * The saved Config is also shared, so the layout test ends by resetting it. Most jobs are expected
 * to stop at a hidden string, and AssertHidden checks that through the exception's stack trace
 * rather than its message.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.SessionState;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DotNetBrowser;
using Sydavan.Client;
using Sydavan.StateServer;
using Xunit;

namespace Sydavan.Tests.Browser
{
    /// <summary>
    /// The store browser's jobs. Its strings are hidden and their resource is not shipped, so a job
    /// that needs one stops with ResourceStrings.Lookup's ArgumentNullException.
    /// </summary>
    [Collection("server")]
    public class BrowserTests
    {
        readonly ServerFixture _fixture;

        public BrowserTests(ServerFixture fixture) { _fixture = fixture; }

        /// <summary>
        /// Walks up the base types until one declares the private instance field, so fields of a
        /// base form class can be read too. A name that no type in the chain declares runs t to
        /// null, and the next GetField call then throws NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            Type t = o.GetType();
            while (t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                t = t.BaseType;
            return (T)t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>The exception is the hidden-string lookup's own, thrown where the job needed the string.</summary>
        static void AssertHidden(Exception e, string where)
        {
            Assert.IsType<ArgumentNullException>(e);
            // Matching on the stack trace ties the failure to the lookup itself, so an
            // ArgumentNullException thrown anywhere else fails the assertion.
            Assert.Contains("DotNetBrowser.ResourceStrings.Lookup", e.StackTrace);
            Assert.Contains(where, e.StackTrace);
        }

        [Fact]
        public void StartRefusesWhileTheManagementPackIsNotLicensed()
        {
            using (HostForm form = new HostForm())
            {
                // The host check's refusal (Strings 26: Management Pack not enabled) is hidden; Refresh checks again.
                AssertHidden(Assert.ThrowsAny<Exception>(() => form.Show()), "Strings.GetString26");
                AssertHidden(Record.Exception(() => Field<ToolStripButton>(form, "refreshButton").PerformClick()), "Strings.GetString26");
                // Neither attempt got as far as adding a node to the tree.
                Assert.Empty(Field<TreeView>(form, "tree").Nodes);
            }
        }

        [Fact]
        public void StartWithoutAServerStopsAtTheHiddenMessage()
        {
            // Points the browser at port 1 on localhost, which this test expects to be
            // unreachable.
            Environment.SetEnvironmentVariable("SYDAVAN_SERVER", "localhost:1");
            try
            {
                using (HostForm form = new HostForm())
                    AssertHidden(Assert.ThrowsAny<Exception>(() => form.Show()), "Strings.GetString25"); // the service cannot be reached
            }
            finally
            {
                // Runs even when the assertion fails, because the environment variable is
                // process-wide and the tests after this one share it.
                _fixture.Server.Use();
            }
        }

        [Fact]
        public void BehindTheGateTheStoreTreeStopsAtTheRootNodesName()
        {
            // Stores one object through the client so that the store has something for the tree to
            // show.
            new DataAccessor(Guid.NewGuid()).Create(new CreateInfo(5), "stored through the client", false);
            _fixture.Server.Service.SetLicensedForTest(false, true);
            try
            {
                using (HostForm form = new HostForm())
                    AssertHidden(Assert.ThrowsAny<Exception>(() => form.Show()), "RootNode..ctor");
            }
            finally
            {
                // Puts the licence state back for the other tests in the server collection.
                _fixture.Server.Service.SetLicensedForTest(false, false);
            }
        }

        /// <summary>Picks a file in the user-assemblies Add dialog (Mono's managed file dialog) once it is up.</summary>
        static void AddThroughDialog(MainForm dialog, string file)
        {
            OpenFileDialog open = Field<OpenFileDialog>(dialog, "openFileDialog");
            // The timer is started before the Add click because the file name is typed and
            // confirmed from inside its ticks while that click is under way; the ticks poll every
            // 50 ms until the dialog's form is visible.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form shown = Field<Form>(open, "form");
                if (shown == null || !shown.Visible) return;
                // Stopped before the click so that a later tick cannot confirm the dialog a second
                // time.
                timer.Stop();
                Field<ComboBox>(open, "fileNameComboBox").Text = file;
                Field<Button>(open, "openSaveButton").PerformClick();
            };
            timer.Start();
            Field<Button>(dialog, "buttonAdd").PerformClick();
            timer.Dispose();
        }

        static void ClickColumn(ListView list, int column)
        {
            // Calls the protected OnColumnClick through reflection, which raises ColumnClick just
            // as a click on the header would.
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new ColumnClickEventArgs(column) });
        }

        [Fact]
        public void UserAssembliesDialogAddsListsSortsRemovesAndCloses()
        {
            // Two assemblies whose simple names come out as DevExpress.XtraTreeList and
            // xunit.core, in that order once they are listed.
            Assembly[] added = { typeof(TreeList).Assembly, typeof(FactAttribute).Assembly };
            // The user-assembly list is static and outlives each HostForm, so it is emptied before
            // the form is built.
            HostForm.GetUserAssemblies().Clear();
            // As after a first run: a saved Config is read back through XmlSerializer's dynamic assembly.
            Config.Load().Save();
            using (HostForm host = new HostForm())
            {
                // Reading Handle creates the window without calling Show, which the first test
                // shows stops at the licence check.
                IntPtr handle = host.Handle;
                ToolStripButton toggle = Field<ToolStripButton>(host, "userAssembliesButton");
                toggle.PerformClick();
                MainForm dialog = Field<MainForm>(host, "userAssembliesForm");
                Assert.True(toggle.Checked);
                foreach (Assembly a in added)
                    AddThroughDialog(dialog, a.Location);

                ListView list = Field<ListView>(dialog, "assemblyList");
                Assert.Equal(new[] { "DevExpress.XtraTreeList", "xunit.core" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                ClickColumn(list, 0);
                // After two clicks on the same column the list is in descending name order, as the
                // next assertion checks.
                ClickColumn(list, 0);
                Assert.Equal(new[] { "xunit.core", "DevExpress.XtraTreeList" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                // Adding one again fails, and its message is hidden.
                AssertHidden(Record.Exception(() => AddThroughDialog(dialog, added[0].Location)), "MainForm.buttonAdd_Click");

                // Remove flags the entry and drops the row, then stops at its hidden notice.
                list.Items[0].Selected = true;
                AssertHidden(Record.Exception(() => Field<Button>(dialog, "buttonRemove").PerformClick()), "MainForm.buttonRemove_Click");
                // The entry stays in the static list, only marked for removal, while its row has
                // already left the ListView.
                Assert.True(HostForm.GetUserAssemblies()[added[1].FullName].IsMarkedForRemoval());
                Assert.Single(list.Items);

                Field<Button>(dialog, "buttonClose").PerformClick();
                // Closing the dialog also clears the toolbar toggle that opened it.
                Assert.False(toggle.Checked);
            }

            // A time-span column where one row has no span sorts that row first, either way round.
            ListView spans = new ListView();
            // The column's Tag names the time-span comparison that the comparer is expected to use
            // for it.
            spans.Columns.Add(new ColumnHeader { Tag = "TimespanSort" });
            ListViewItem span = new ListViewItem("a"), none = new ListViewItem("b");
            // Only the first row's cell carries a TimeSpan; the second row's Tag stays null.
            span.SubItems[0].Tag = TimeSpan.FromMinutes(5);
            // ItemComparer is a non-public top-level type of the browser assembly, so it is built
            // through reflection with column 0, ascending order and the list.
            IComparer comparer = (IComparer)Activator.CreateInstance(typeof(HostForm).Assembly.GetType("ItemComparer"), 0, SortOrder.Ascending, spans);
            // A result of 1 for (span, none) and -1 for (none, span) puts the row without a span
            // ahead in ascending order.
            Assert.Equal(new[] { 1, -1 }, new[] { comparer.Compare(span, none), comparer.Compare(none, span) });
        }

        [Fact]
        public void LayoutAndUserAssembliesAreSavedAndRestoredButTheResetSwitchIsHidden()
        {
            Assembly user = typeof(TreeList).Assembly;
            const string gone = "/nonexistent/Gone.dll";
            // Seeds the saved Config with a single path that does not exist, before any form reads
            // it.
            Config seed = Config.Load();
            seed.UserAssemblyPaths.Clear();
            seed.UserAssemblyPaths.Add(gone);
            seed.Save();
            HostForm.GetUserAssemblies().Clear();
            using (HostForm first = new HostForm())
            {
                // A path that no longer loads is kept as missing, so it is saved again.
                Assert.True(HostForm.GetUserAssemblies()[gone].IsMissing());
                IntPtr handle = first.Handle;
                // Size and splitter position are set so that the second form can show they were
                // saved and restored.
                first.Size = new Size(700, 500);
                Field<SplitContainer>(first, "split").SplitterDistance = 200;
                // Adds the assembly straight into the static list, as the Add dialog would.
                HostForm.GetUserAssemblies().Add(user.FullName, new UserAssembly(user, user.Location, false));
                first.Close();
            }
            // Ordering by length puts the 21-character missing path ahead of the assembly's full
            // location, so the check does not depend on the order in which Save wrote the paths.
            Assert.Equal(new[] { gone, user.Location }, Config.Load().UserAssemblyPaths.Cast<string>().OrderBy(p => p.Length));

            // Emptied again so that the second form's list can only come from the saved paths.
            HostForm.GetUserAssemblies().Clear();
            using (HostForm second = new HostForm())
            {
                Assert.Equal(new Size(700, 500), second.Size);
                Assert.Equal(200, Field<SplitContainer>(second, "split").SplitterDistance);
                // Loading the saved path gives back the very Assembly object already in the
                // process.
                Assert.Same(user, HostForm.GetUserAssemblies()[user.FullName].GetAssembly());
            }

            // Any argument is compared with the hidden switch names first, so the reset never runs.
            MethodInfo main = typeof(HostForm).Assembly.EntryPoint;
            // MethodInfo.Invoke wraps whatever the entry point throws in a
            // TargetInvocationException, hence InnerException.
            AssertHidden(Record.Exception(() => main.Invoke(null, new object[] { new[] { "/reset" } })).InnerException, "DotNetBrowser.Program.Main");
            // A width still at 700 shows that the reset did not run.
            Assert.Equal(700, Config.Load().WindowWidth);
            Config.Reset();
            // Config.Reset brings the width back to 1024 and leaves the shared Config at its
            // defaults for the other tests.
            Assert.Equal(1024, Config.Load().WindowWidth);
        }

        /// <summary>
        /// One member of each kind the inspector tells apart: public field, private field holding a
        /// newline, protected field left null, a Hashtable and a read-only property.
        /// </summary>
        [Serializable]
        class Sample
        {
            public int Count = 3;
            string name = "a\nb";
            protected object Nothing;
            public Hashtable Map = new Hashtable { { "k", 1 } };
            public string Title { get { return name; } }
        }

        [Fact]
        public void InspectorTreesShowAnObjectsMembers()
        {
            using (ObjectTreeListControl inspector = new ObjectTreeListControl())
            {
                inspector.ShowObject(new Sample(), "item");
                TreeListNode root = (TreeListNode)Field<TreeList>(inspector, "tl").Nodes[0];
                // The root row shows the given name in column 0 and the object's type name in
                // columns 1 and 2.
                Assert.Equal(new object[] { "item", typeof(Sample).ToString(), typeof(Sample).ToString() }, new[] { root[0], root[1], root[2] });
                TreeListNode[] members = root.Nodes.Cast<TreeListNode>().ToArray();
                Func<string, TreeListNode> member = n => members.Single(m => (string)m[0] == n);
                // Image by member kind: 1 property, 2 public, 3 protected or internal, 4 private field.
                Assert.Equal(new object[] { "3", 2 }, new[] { member("Count")[1], member("Count").ImageIndex });
                // String values are shown quoted, with the newline written as an escape.
                Assert.Equal(new object[] { "\"a\\nb\"", 4 }, new[] { member("name")[1], member("name").ImageIndex });
                // A null value is shown as the text null, in an italic font.
                Assert.Equal(new object[] { "null", 3, true }, new[] { member("Nothing")[1], member("Nothing").ImageIndex, member("Nothing").NodeFont.Italic });
                Assert.Equal(1, member("Title").ImageIndex);
                // Each Hashtable entry gets a row of its own, its key shown in brackets and quoted
                // like a string.
                TreeListNode entry = (TreeListNode)member("Map").Nodes[0];
                Assert.Equal(new object[] { "[\"k\"]", "1" }, new[] { entry[0], entry[1] });
                // The entry's children are not filled in when Map's own children are built.
                Assert.Empty(entry.Nodes);
                // Expanding Map fills in the children of its entries one level ahead, giving the
                // entry its Key and Value rows.
                member("Map").Expanded = true;
                Assert.Equal(new[] { "Key", "Value" }, entry.Nodes.Cast<TreeListNode>().Select(n => (string)n[0]).Where(n => n == "Key" || n == "Value"));
            }
            using (ObjectTreeViewControl inspector = new ObjectTreeViewControl())
            {
                inspector.SetRootObject(new Sample());
                TreeNode root = Field<TreeView>(inspector, "treeView1").Nodes[0];
                // The tree-view inspector lists only the property here, and it shows the string
                // raw, with a real newline.
                Assert.Equal(new[] { "Title (System.String): \"a\nb\"" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
            // A session item's bytes (timeout, flags, items, 0xFF end marker) read back as its items. The
            // viewer's constructor needs hidden strings; the reader uses none of its fields.
            {
                // GetUninitializedObject skips the constructor and its hidden strings.
                object viewer = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SessionStateViewer));
                // Keeps the runtime from running a finalizer on an object whose constructor never
                // ran.
                GC.SuppressFinalize(viewer);
                MemoryStream bytes = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(bytes);
                SessionStateItemCollection items = new SessionStateItemCollection();
                items["user"] = "ann";
                writer.Write(20);
                writer.Write(true);
                writer.Write(false);
                items.Serialize(writer);
                writer.Write((byte)0xFF);
                // Rewinds the stream so that the reader starts at the timeout.
                bytes.Position = 0;
                // ReadSessionItems is private, so it is invoked through reflection with the stream
                // as its only argument.
                object read = typeof(SessionStateViewer).GetMethod("ReadSessionItems", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, new object[] { bytes });
                Assert.Equal("ann", ((SessionStateItemCollection)read)["user"]);
            }
        }
    }
}
