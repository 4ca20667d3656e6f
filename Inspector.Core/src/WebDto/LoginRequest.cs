/*
 * Login credentials held as a login and password pair.
 */
using JetBrains.Annotations;

namespace Inspector.Core.WebDto
{
    public class LoginRequest
    {
        /// <summary>
        /// Kept for deserializers, which create the object through it before setting Login and
        /// Pass.
        /// </summary>
        [UsedImplicitly]
        public LoginRequest()
        {
        }

        public LoginRequest(string login, string pass)
        {
            Login = login;
            Pass = pass;
        }

        public string Login { get; set; }
        public string Pass { get; set; }
    }
}
