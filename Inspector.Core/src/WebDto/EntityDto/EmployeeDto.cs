/*
 * Employee record with inspector and admin flags and a gallery-photo restriction; RoleId is
 * nullable, so an employee may carry no role.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public class EmployeeDto : NamedEntityDto
    {
        public bool IsInspector { get; set; }
        public bool IsAdminInInspector { get; set; }
        public bool DenyAttachPhotoFromGallery { get; set; }
        public Guid? RoleId { get; set; }
    }
}
