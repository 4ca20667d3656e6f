/*
 * For each entity type, stores the last received server revision and last sent local revision,
 * returns each one, and can reset the record.
 */
using System;

namespace Inspector.Core.Interfaces
{
    /// <summary>
    /// Сервис уведомлений об изменениях сущностей 
    /// </summary>   
    public interface IEntityUpdateEventService
    {
        void StoreEvent(int lastReceiveRevision, int lastSendRevision, Type entityType);

        int GetLastSendLocalRevision(Type entityType);

        int GetKnownServerRevision(Type entityType);

        void ResetEvent(Type entityType);
    }
}
