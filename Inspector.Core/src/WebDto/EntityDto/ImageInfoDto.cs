/*
 * Metadata for a stored image: its URL and optional task, employee and timestamp links, the same
 * optional fields UploadImageRequest sends.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class ImageInfoDto : EntityDto
    {
        public string Url { get; set; }
        public Guid? TaskId { get; set; }
        public Guid? EmployeeId { get; set; }
        public DateTime? DateTime { get; set; }
    }
}
