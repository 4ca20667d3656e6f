/*
 * Base of the entity DTOs below, giving each a Guid key, an integer Revision and a Deleted flag.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public abstract class EntityDto
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Integer counter; the sync messages carry matching per-collection KnownServerRevision
        /// values.
        /// </summary>
        public int Revision { get; set; }

        public bool Deleted { get; set; }
    }
}
