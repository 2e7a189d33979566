using System;
using System.Windows.Forms;
using Sydavan.Client;
using Sydavan.Console;
using Sydavan.Console.TreeNodes;
using Sydavan.Console.UserControls;
using Xunit;
using static Sydavan.Tests.Console.ConsoleApp;

namespace Sydavan.Tests.Console
{
    /// <summary>The console's jobs from frmMain.Main, through its own forms, menus and controls.</summary>
    [Collection("server")]
    public class ConsoleTests
    {
        readonly ServerFixture _fixture;

        public ConsoleTests(ServerFixture fixture) { _fixture = fixture; }

        static void AddObject() { new CachedDataAccessor(Guid.NewGuid()).Add("value", 10, false); }

        static string Text(Control owner, string label) { return Field<Label>(owner, label).Text; }

        [Fact]
        public void Start_SplashTreeAndAutoRefresh()
        {
            using (ConsoleApp app = new ConsoleApp().Loaded())
            {
                Assert.NotNull(Field<SplashScreen>(app.Form, "splash"));
                app.Activate();
                Assert.Null(Field<SplashScreen>(app.Form, "splash"));
                Assert.Equal("Local Store", app.Node(n => n is StoreNode).Text);
                Assert.EndsWith(" (local)", app.Node(n => n is HostNode).Text);
                StoreDetail pane = Assert.IsType<StoreDetail>(app.Pane);
                Assert.NotNull(Field<System.Threading.Timer>(app.Form, "timer"));

                int before = int.Parse(app.Get(() => Text(pane, "lblNumObjsVal")));
                AddObject();
                app.Until(() => int.Parse(app.Get(() => Text(pane, "lblNumObjsVal"))) == before + 1, "auto-refresh");
            }
        }
    }
}
