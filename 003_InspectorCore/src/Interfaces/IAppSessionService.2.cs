using Inspector.Core.Entities;
using JetBrains.Annotations;
using System;

namespace Inspector.Core.Interfaces
{
    public interface IAppSessionService
    {
	    AppProtocol CurrentAppProtocol { get; }

        [NotNull]
        Employee User { get; }
        [CanBeNull]
        LoginInformation LoginInformation { get; }
        Guid? ChainId { get; }
        bool AutorizedInCurrentSession { get; set; }
    }
}
