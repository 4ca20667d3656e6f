/*
 * Declares a sync service that runs a sync and reports a SyncResultState. It can hand out an
 * IDisposable scope that isolates work from automatic sync, and it turns a result into an error
 * text that is never null.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.Interfaces
{
    /////// <summary>
    /////// Сервис синхронизации данных между сервером и клиентом.
    /////// </summary>
    public interface ISynchronizationService
	{
		SyncResultState Sync();
	    IDisposable IsolateFromAutoSync();
	    [NotNull]
	    string GetCommonSyncErrorText(SyncResultState syncResultState);
    }

	/// <summary>
	/// Outcome of a sync. Success is the first member, so it is also the enum's default value, 0.
	/// </summary>
	public enum SyncResultState 
    {
		Success,
		LicenseExpired,
		AppVersionNotSupproted,
		SomeException,
        Unauthorized
	}
}
