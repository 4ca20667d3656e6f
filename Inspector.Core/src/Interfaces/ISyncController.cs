/*
 * Contract for starting a sync with optional success and failure callbacks.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.Interfaces
{
    public interface ISyncController
	{
		/// <summary>
		/// Either callback may be null. The failure callback gets a nullable SyncResultState, and
		/// the unauthorized popup is on by default.
		/// </summary>
		void TrySyncAsync([CanBeNull]Action onSucessAction = null
			              , [CanBeNull]Action<SyncResultState?> onFailureAction = null
			              , bool showPopupIfUnautorized = true);      
    }
}
