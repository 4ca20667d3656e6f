/*
 * Keeps one EntityUpdateEvent row per entity type, keyed by the type's short Name. Each row holds
 * the last server revision received and the last local revision sent for that type. Reads return
 * -1 when no row exists. StoreEvent upserts both values. ResetEvent forgets only the server
 * revision, so the next read of it reports -1.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Services
{
    public sealed class EntityUpdateEventService : IEntityUpdateEventService
    {
        private readonly IEntityService entityService;

        [UsedImplicitly]
        public EntityUpdateEventService(IEntityService entityService)
        {
         
            this.entityService = entityService;
        }

        public void StoreEvent(int lastReceiveRevision, int lastSendRevision, Type entityType)
        {
            var entityTypeName = entityType.Name;
            // SingleOrDefault throws if two rows share one type name, so one row per name must be
            // kept. Types with the same short name in different namespaces share a row.
            var record = this.entityService.GetAll<EntityUpdateEvent>(r => r.EntityType == entityTypeName).SingleOrDefault();
            if (record == null)
            {
                // A missing row is created rather than updated, so the first StoreEvent for a type
                // needs no setup call.
                this.entityService.Save(new EntityUpdateEvent { EntityType = entityTypeName, KnownServerRevision = lastReceiveRevision, LastSendLocalRevision = lastSendRevision }, true);
            }
            else
            {

                record.KnownServerRevision = lastReceiveRevision;
                record.LastSendLocalRevision = lastSendRevision;
                this.entityService.Save(record, true);
            }

        }

        public int GetLastSendLocalRevision(Type entityType)
        {
            var entityTypeName = entityType.Name;
            // -1 is the "never sent" value, the same value ResetEvent writes into new rows.
            var record = this.entityService.GetAll<EntityUpdateEvent>().SingleOrDefault(r => r.EntityType == entityTypeName);
            if (record == null)
            {
                return -1;
            }

            return record.LastSendLocalRevision;
        }

        public int GetKnownServerRevision(Type entityType)
        {
            var entityTypeName = entityType.Name;
            var record = this.entityService.GetAll<EntityUpdateEvent>().SingleOrDefault(r => r.EntityType == entityTypeName);
            if (record == null)
            {
                return -1;
            }

            return record.KnownServerRevision;
        }

        /// <summary>
        /// Only KnownServerRevision goes back to -1 on an existing row, and LastSendLocalRevision
        /// is kept. With no row, a new one is saved with both values set to -1. Unlike StoreEvent,
        /// these saves omit the second argument.
        /// </summary>
        public void ResetEvent(Type entityType)
        {
            var entityTypeName = entityType.Name;
            var record = this.entityService.GetAll<EntityUpdateEvent>().SingleOrDefault(r => r.EntityType == entityTypeName);
            if (record != null)
            {
                record.KnownServerRevision = -1;
                this.entityService.Save(record);
            }
            else
            {
                this.entityService.Save(new EntityUpdateEvent { EntityType = entityType.Name, KnownServerRevision = -1, LastSendLocalRevision = -1 });
            }
        }
    }
}
