using System;
using Sydavan.StateServer;

namespace Sydavan.ClientMgt
{
	/// <summary>
	/// The store's backup/restore controller. Backup and Restore start a run in the service;
	/// Refresh follows it, raising BackRestChanged on each change and BackRestComplete when a run ends.
	/// </summary>
	public class BackupRestore
	{
		/// <summary>The run this process started (process-wide, as the console asks before closing).</summary>
		static int _drivenRun;
		BackRestInfo _info;
		string _lastRunSummary;

		public event BackRestChangedEventHandler BackRestChanged;
		public event BackRestCompleteEventHandler BackRestComplete;

		internal BackupRestore(BackRestInfo info)
		{
			_info = info;
		}

		public BackRestStatus Status
		{
			get { return !_info.InProgress ? BackRestStatus.Inactive : _info.IsBackup ? BackRestStatus.Backup : BackRestStatus.Restore; }
		}

		public string ID { get { return _info.Id; } }
		public string DirectoryPath { get { return _info.DirectoryPath; } }
		public long SuccessfulObjCount { get { return _info.SuccessfulObjects; } }
		public long FailedObjCount { get { return _info.FailedObjects; } }
		public long SkippedObjCount { get { return _info.SkippedObjects; } }
		public long SuccessfulFileCount { get { return _info.SuccessfulFiles; } }
		public long FailedFileCount { get { return _info.FailedFiles; } }
		public string LastRunSummary { get { return _lastRunSummary; } }
		public bool IsProcessDrivingCurrentBackRest { get { return _info.InProgress && _info.Run == _drivenRun; } }

		/// <summary>
		/// Starts a backup of the store's objects into files in directoryPath (null: the service's
		/// default directory) named after backupId (null: a time stamp), split at maxFileSizeBytes (0: no limit).
		/// </summary>
		public void Backup(string directoryPath, string backupId, BackRestAppIdType appIdType, string appName, ulong maxFileSizeBytes)
		{
			_drivenRun = ServiceConnection.Call(s => s.Backup(directoryPath, backupId, (int)appIdType, appName, maxFileSizeBytes));
			Refresh();
		}

		/// <summary>Starts a restore of the backup backupId (null: every backup in the directory).</summary>
		public void Restore(string directoryPath, string backupId, bool overwriteExisting)
		{
			_drivenRun = ServiceConnection.Call(s => s.Restore(directoryPath, backupId, overwriteExisting));
			Refresh();
		}

		public void CancelBackupOrRestore()
		{
			ServiceConnection.Do(s => s.CancelBackRest());
			Refresh();
		}

		public void Refresh()
		{
			BackRestInfo old = _info, now = ServiceConnection.Call(s => s.GetBackRest());
			_info = now;
			if (now.Run != old.Run || now.InProgress != old.InProgress || now.SuccessfulObjects != old.SuccessfulObjects
				|| now.FailedObjects != old.FailedObjects || now.SkippedObjects != old.SkippedObjects
				|| now.SuccessfulFiles != old.SuccessfulFiles || now.FailedFiles != old.FailedFiles)
				ServiceConnection.Raise(BackRestChanged, this);
			if (now.Run != 0 && !now.InProgress && (now.Run != old.Run || old.InProgress))
			{
				string operation = now.IsBackup ? "Backup" : "Restore";
				_lastRunSummary = now.Error == null
					? string.Format(StringResources.INFO_BACKREST_COMPLETE, operation, now.SuccessfulObjects, now.FailedObjects,
						now.SkippedObjects, now.SuccessfulFiles, now.FailedFiles)
					: string.Format(now.IsBackup ? StringResources.INFO_BACKUP_FAILED : StringResources.INFO_RESTORE_FAILED, now.Error);
				ServiceConnection.Raise(BackRestComplete, this);
			}
		}
	}
}
