/*
 * Uploads one image as string data under its Guid, with optional task, employee and time links
 * plus the inherited chain and info Guids.
 */
using System;

namespace Inspector.Core.WebDto
{
    public sealed class UploadImageRequest : ServerRequest
    {
        public Guid Id { get; set; }
        public string ImageData { get; set; }
        public Guid? TaskId { get; set; }
        public Guid? EmployeeId { get; set; }
        public DateTime? DateTime { get; set; }
    }
}
