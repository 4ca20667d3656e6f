/*
 * Declares a single yes-or-no check of whether a password string is acceptable.
 */
namespace Inspector.Core.Interfaces
{
   
    public interface IPasswordChecker
    {
        bool IsValid(string password);
    }
}
