/*
 * Named employee record with inspector and admin flags, a gallery-photo restriction and an
 * optional role id.
 */
using System;
using Common.EntitiesInfrastructure.Entities;

namespace Inspector.Core.Entities
{
    public class Employee : NamedEntity
    {
        public bool IsInspector { get; set; }
        public bool IsAdminInInspector { get; set; }
        public bool DenyAttachPhotoFromGallery { get; set; }
        public Guid? RoleId { get; set; }
    }
}
