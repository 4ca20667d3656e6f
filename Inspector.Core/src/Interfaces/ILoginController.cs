/*
 * Logs a user in with a completion callback, or logs out.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface ILoginController
    {
        void Login(string login, string password, Action afterSuccessLoginAndSync);

        void LogOut();
    }
}
