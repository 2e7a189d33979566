/*
 * Checks store-wide statistics, host commands and backup/restore against the shared server.
 * Objects are written through CachedDataAccessor under application ids derived from names, and the
 * results are read back through Store, its hosts and its BackupRestore object, which runs
 * asynchronously and is polled until inactive.
 */
using System;
using System.IO;
using System.Threading;
using Sydavan.Client;
using Sydavan.ClientMgt;
using Xunit;

namespace Sydavan.Tests.ClientMgt
{
    [Collection("server")]
    public class StoreTests
    {
        public StoreTests(ServerFixture fixture) { }

        [Fact]
        public void Store_StatusStatisticsAndCommands()
        {
            Store store = new Store();
            int statusEvents = 0, statisticsEvents = 0;
            store.StoreStatusChanged += s => statusEvents++;
            store.StoreStatisticsChanged += s => statisticsEvents++;
            // Clearing first makes the object counts below depend only on this test.
            store.ClearAllObjects();
            Assert.Equal(StoreStatus.Active, store.Status);
            Assert.Equal(1, store.ActiveHostCount);
            uint app = StateServerKey.AppNameToId("MgtStoreTest");
            // Each of the ten objects is added, read, and updated to a 3000-byte value, and the
            // first four are removed. That leaves six objects, and every per-second rate is
            // nonzero because each kind of operation ran.
            for (int i = 0; i < 10; i++)
            {
                CachedDataAccessor da = new CachedDataAccessor("s" + i, app);
                da.Add(new byte[2000], 10, false);
                da.Retrieve(true);
                da.Update(new byte[3000]);
                if (i < 4) da.Remove();
            }
            store.Refresh();
            Assert.Equal(6, store.ObjectCount);
            Assert.True(store.ObjectMemoryKBytes >= 18);
            Assert.True(store.CreatesPerSecond > 0 && store.ReadsPerSecond > 0 && store.UpdatesPerSecond > 0 && store.DeletesPerSecond > 0);
            // The host's figures must match the store's, since the store has one active host.
            store.Hosts.Refresh();
            store.Hosts[0].Refresh();
            Assert.Equal(6, store.Hosts[0].ObjectCount);
            Assert.Equal(store.ObjectMemoryKBytes, store.Hosts[0].ObjectMemoryKBytes);
            // Exactly one status change is expected up to this point, while statistics events may
            // arrive any number of times.
            Assert.Equal(1, statusEvents);
            Assert.NotEqual(0, statisticsEvents);
            Assert.True(store.GetAppNames().Contains("MgtStoreTest"));

            // TestStore succeeds while hosts run and fails once all are stopped. Starting and
            // restarting all hosts brings the store back to Active.
            store.TestStore();
            store.StopAllHosts();
            Assert.Equal(StoreStatus.Inactive, store.Status);
            Assert.Equal(0, store.ActiveHostCount);
            Assert.Throws<CantCompleteCommandException>(() => store.TestStore());
            store.StartAllHosts();
            store.RestartAllHosts();
            Assert.Equal(StoreStatus.Active, store.Status);
            store.ClearAllObjects();
            Assert.Equal(0, store.ObjectCount);
        }

        /// <summary>
        /// Polls every 50 ms, refreshing before each recheck, for at most 100 rounds (about five
        /// seconds). On timeout it returns without failing, and the asserts that follow report the
        /// problem.
        /// </summary>
        static void WaitForEnd(BackupRestore backRest)
        {
            for (int i = 0; i < 100 && backRest.Status != BackRestStatus.Inactive; i++)
            {
                Thread.Sleep(50);
                backRest.Refresh();
            }
        }

        [Fact]
        public void BackupAndRestore_ThroughFiles()
        {
            Store store = new Store();
            store.ClearAllObjects();
            BackupRestore backRest = store.BackRest;
            int completed = 0;
            backRest.BackRestComplete += b => completed++;
            uint app = StateServerKey.AppNameToId("MgtBackupTest");
            for (int i = 0; i < 10; i++)
                new CachedDataAccessor("b" + i, app).Add("value" + i, 10, false);
            // An object under another app id lets the app-specific backup be checked for skipping:
            // the expected counts are 10 succeeded, 0 failed, 1 skipped and 0 failed files.
            new CachedDataAccessor("other", StateServerKey.AppNameToId("MgtOtherApp")).Add("other", 10, false);
            // A unique directory keeps runs apart; it is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), "mgt-backup-" + Guid.NewGuid().ToString("N"));

            backRest.Backup(dir, "t1", BackRestAppIdType.Specific, "MgtBackupTest", 100);
            WaitForEnd(backRest);
            Assert.Equal(new long[] { 10, 0, 1, 0 }, new[] { backRest.SuccessfulObjCount, backRest.FailedObjCount, backRest.SkippedObjCount, backRest.FailedFileCount });
            Assert.True(backRest.SuccessfulFileCount > 1);
            Assert.Equal(1, completed);
            Assert.Contains("10", backRest.LastRunSummary);
            // A second backup with the same tag, AllComputing and a null app name is rejected with
            // an argument exception.
            Assert.Throws<BackRestArgumentException>(() => backRest.Backup(dir, "t1", BackRestAppIdType.AllComputing, null, 0));

            store.ClearAllObjects();
            // After clearing, the restore brings the stored values back, as the read of b3 shows.
            backRest.Restore(dir, "t1", false);
            WaitForEnd(backRest);
            Assert.Equal("value3", new CachedDataAccessor("b3", app).Retrieve(false));
            Assert.Equal(10, backRest.SuccessfulObjCount);
            // A restore with a null tag over objects that now exist skips all ten. By then
            // completion has fired three times: once for the backup and once for each restore.
            backRest.Restore(dir, null, false);
            WaitForEnd(backRest);
            Assert.Equal(10, backRest.SkippedObjCount);
            Assert.Equal(3, completed);
            // Cancelling when nothing is running fails.
            Assert.Throws<CantCompleteCommandException>(() => backRest.CancelBackupOrRestore());
            Directory.Delete(dir, true);
        }
    }
}
