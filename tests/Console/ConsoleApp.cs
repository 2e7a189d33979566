using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sydavan.Console;
using Xunit;

namespace Sydavan.Tests.Console
{
    /// <summary>
    /// Runs the console as its own start does (frmMain.Main on an STA thread) and drives it from the test
    /// thread: actions run on the UI thread; modal dialogs are found among the open forms and answered.
    /// </summary>
    public sealed class ConsoleApp : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        readonly Thread _ui;
        readonly List<Form> _answered = new List<Form>();
        public frmMain Form;

        public ConsoleApp(params string[] args)
        {
            // Main's statics live on from an earlier run in this process.
            typeof(frmMain).GetField("m_bInstallMode", Any).SetValue(null, false);
            typeof(frmMain).GetField("mainForm", Any).SetValue(null, null);
            _ui = new Thread(() => typeof(frmMain).GetMethod("Main", Any).Invoke(null, new object[] { args }));
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.Start();
        }

        /// <summary>Waits until the main window has loaded.</summary>
        public ConsoleApp Loaded()
        {
            // frmMain_Load ends by reading the saved window layout.
            Until(() => (Form = (frmMain)typeof(frmMain).GetField("mainForm", Any).GetValue(null)) != null && Field<object>(Form, "_config") != null, "main window");
            return this;
        }

        public bool Running { get { return _ui.IsAlive; } }

        public void Do(Action a) { Get(() => { a(); return 0; }); }

        /// <summary>Runs f on the UI thread; fails instead of hanging when the UI thread is stuck in a dialog.</summary>
        public T Get<T>(Func<T> f)
        {
            IAsyncResult r = Form.BeginInvoke(f);
            if (!r.AsyncWaitHandle.WaitOne(Timeout))
                Assert.Fail("UI thread busy; open: " + Describe());
            return (T)Form.EndInvoke(r);
        }

        /// <summary>Starts an action that opens a modal dialog and returns at once.</summary>
        public void Post(Action a) { Form.BeginInvoke(a); }

        /// <summary>The window manager's part: Mono under Xvfb raises no Activated by itself.</summary>
        public void Activate() { Post(() => typeof(Form).GetMethod("OnActivated", Any).Invoke(Form, new object[] { EventArgs.Empty })); }

        /// <summary>A text of the console's Sydavan.Console.StringResources.</summary>
        public static string Res(string key)
        {
            return new System.Resources.ResourceManager("Sydavan.Console.StringResources", typeof(frmMain).Assembly).GetString(key);
        }

        public static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Any).GetValue(o); }

        public void Click(string menuItem) { Post(() => Field<MenuItem>(Form, menuItem).PerformClick()); }

        /// <summary>Opens a main-menu menu as a click on it does (its Popup handler sets the items).</summary>
        public void Popup(string menu) { Do(() => typeof(MenuItem).GetMethod("OnPopup", Any).Invoke(Field<MenuItem>(Form, menu), new object[] { EventArgs.Empty })); }

        public void Click(Control owner, string button) { Post(() => Field<Button>(owner, button).PerformClick()); }

        public Control Pane { get { return Get(() => Field<Panel>(Form, "pnlDetail").Controls[0]); } }

        public TreeNode Node(Func<TreeNode, bool> match)
        {
            return Get(() =>
            {
                foreach (TreeNode n in Field<TreeView>(Form, "treeNav").Nodes)
                {
                    if (match(n)) return n;
                    foreach (TreeNode c in n.Nodes) if (match(c)) return c;
                }
                return null;
            });
        }

        public void Select(TreeNode node) { Do(() => Field<TreeView>(Form, "treeNav").SelectedNode = node); }

        /// <summary>Waits for a dialog of type T that is not answered yet.</summary>
        public T Dialog<T>() where T : Form { return (T)WaitForm(f => f is T); }

        /// <summary>Waits for a message box, answers it and returns its text.</summary>
        public string Answer(DialogResult answer = DialogResult.OK)
        {
            Form box = WaitForm(f => f.GetType().Name == "MessageBoxForm");
            string text = Field<string>(box, "msgbox_text");
            Close(box, answer);
            return text;
        }

        public void Close(Form dialog, DialogResult result)
        {
            dialog.Invoke((Action)(() => dialog.DialogResult = result));
            Until(() => !Array.Exists(OpenForms(), f => f == dialog), "dialog to close");
        }

        Form WaitForm(Predicate<Form> match)
        {
            Form found = null;
            Until(() => (found = Array.Find(OpenForms(), f => match(f) && !_answered.Contains(f) && f.IsHandleCreated && f.Visible)) != null, "dialog");
            _answered.Add(found);
            return found;
        }

        static Form[] OpenForms()
        {
            try
            {
                List<Form> forms = new List<Form>();
                foreach (Form f in Application.OpenForms) forms.Add(f);
                return forms.ToArray();
            }
            catch (Exception) { return new Form[0]; }
        }

        public void Until(Func<bool> done, string what)
        {
            DateTime end = DateTime.Now + Timeout;
            while (!done())
            {
                if (DateTime.Now > end)
                    Assert.Fail("timed out waiting for " + what + "; open: " + Describe());
                Thread.Sleep(50);
            }
        }

        static string Describe()
        {
            List<string> open = new List<string>();
            foreach (Form f in OpenForms())
                open.Add(f.GetType().Name + (f.GetType().Name == "MessageBoxForm" ? ": " + Field<string>(f, "msgbox_text")
                    : f is InternalErrorDialog ? ": " + Field<RichTextBox>(f, "tbErrorDetails").Text : ""));
            return string.Join(" | ", open);
        }

        public void Dispose()
        {
            if (_ui.IsAlive && Form != null && !Form.IsDisposed)
                Form.BeginInvoke((Action)Application.Exit);
            if (!_ui.Join(Timeout))
                _ui.Abort();
        }
    }
}
