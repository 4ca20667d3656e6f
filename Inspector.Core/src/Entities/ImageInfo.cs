/*
 * Image record tied to a task, with a possibly null Url, an optional employee and time, and a
 * Synced flag.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.Entities
{
    public sealed class ImageInfo : Common.EntitiesInfrastructure.Entities.Entity
    {
        [CanBeNull]
        public string Url { get; set; }
        public Guid TaskId { get; set; }
        public Guid? EmployeeId { get; set; }
        public DateTime? DateTime { get; set; }
        public bool Synced { get; set; }
    }
}
