/*
 * Declares what the app knows about the current session: the signed-in employee (never null),
 * optional login details, an optional chain id, and a settable flag for authorization in this
 * session.
 */
namespace Inspector.Core.Interfaces
{
    using System;

    using Entities;

    using JetBrains.Annotations;

    /// <summary>
    /// Session state for the signed-in user.
    /// </summary>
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
