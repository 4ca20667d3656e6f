namespace Inspector.Core.Interfaces
{
    using Entities;

    /// <summary>
    /// Session state for the signed-in user and the minimum application version.
    /// </summary>
    public interface IAppSessionService
    {
        ApplicationVersion MinVersion { get; }

        User User { get; }

        void InitByUser(User user);

        void SetMinVersion(ApplicationVersion version);

        void Logout();
    }
}
