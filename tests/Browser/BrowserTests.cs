using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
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

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>The exception is the hidden-string lookup's own, thrown where the job needed the string.</summary>
        static void AssertHidden(Exception e, string where)
        {
            Assert.IsType<ArgumentNullException>(e);
            Assert.Contains("DotNetBrowser.ResourceStrings.Lookup", e.StackTrace);
            Assert.Contains(where, e.StackTrace);
        }

        [Fact]
        public void StartRefusesWhileTheManagementPackIsNotLicensed()
        {
            using (HostForm form = new HostForm())
            {
                // The host check's refusal is Strings 26 (Management Pack not enabled): hidden.
                AssertHidden(Assert.ThrowsAny<Exception>(() => form.Show()), "DisplayOptions.CheckHostConfiguration");
                Assert.Contains("Strings.GetString26", Record.Exception(() => Field<ToolStripButton>(form, "refreshButton").PerformClick()).StackTrace);
                Assert.Equal(0, Field<TreeView>(form, "tree").Nodes.Count);
            }
        }

        [Fact]
        public void BehindTheGateTheStoreTreeStopsAtTheRootNodesName()
        {
            new DataAccessor(Guid.NewGuid()).Create(new CreateInfo(5), "stored through the client", false);
            _fixture.Server.Service.SetLicensedForTest(false, true);
            try
            {
                using (HostForm form = new HostForm())
                    AssertHidden(Assert.ThrowsAny<Exception>(() => form.Show()), "RootNode..ctor");
            }
            finally
            {
                _fixture.Server.Service.SetLicensedForTest(false, false);
            }
        }
    }
}
