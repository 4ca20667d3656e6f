/*
 * Base request carrying nullable chain and info Guids under the names RestarauntChainId and
 * RestarauntInfoId.
 */
using System;

namespace Inspector.Core.WebDto
{
    public class ServerRequest
    {
        public Guid? RestarauntChainId { get; set; }

        public Guid? RestarauntInfoId { get; set; }
    }
}
