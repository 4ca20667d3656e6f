/*
 * Exposes the current login session by reading the stored LoginInformation singleton through the
 * entity service on each access, then deriving the authorized employee and chain id from it.
 */
using System;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Services
{
    public sealed class AppSessionService : IAppSessionService
    {
        private readonly IEntityService _entityService;

        [UsedImplicitly]
        public AppSessionService(IEntityService entityService)
        {
            _entityService = entityService;
        }

        /// <summary>
        /// Fixed value, independent of whether anyone is logged in.
        /// </summary>
        public AppProtocol CurrentAppProtocol => AppProtocol.OldAndroidApplication;

        [CanBeNull]
        public LoginInformation LoginInformation
        {
            get
            {
                return _entityService.TryGetSingleton<LoginInformation>();
            }
        }

        public Employee User
        {
            get
            {
                var loginInformation = LoginInformation;
                // User throws when no login is stored, whereas ChainId returns null in the same
                // case.
                if (loginInformation == null)
                    throw new InvalidOperationException("LoginInformation is null");
                return _entityService.Get<Employee>(loginInformation.AuthorizedEmployeeId);
            }
        }

        public Guid? ChainId
        {
            get
            {
                return LoginInformation?.ChainId;
            }
        }

        /// <summary>
        /// Plain in-memory flag on this instance, not derived from the stored login.
        /// </summary>
        public bool AutorizedInCurrentSession { get; set; }
    }
}
