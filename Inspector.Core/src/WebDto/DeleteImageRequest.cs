/*
 * Names one image by its Guid for deletion; the optional chain and info Guids come from
 * ServerRequest.
 */
using System;

namespace Inspector.Core.WebDto
{
    public sealed class DeleteImageRequest : ServerRequest
    {
        public Guid ImageId { get; set; }
    }
}
