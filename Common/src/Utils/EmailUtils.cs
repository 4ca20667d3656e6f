/*
 * Rejects null or whitespace input first; any other input must match the whole pattern, compared
 * case-insensitively.
 */
using System.Text.RegularExpressions;
using Common.Extentions;

namespace Common.Utils
{
	public static class EmailUtils
	{
		const string emailRegex = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-zа-я]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zа-я])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zа-я][-\w]*[0-9a-zа-я]*\.)+[a-zа-я0-9][\-a-zа-я0-9]{0,22}[a-zа-я0-9]))$";

		public static bool CheckIsValidEmail(string email)
		{
			if (email.IsNullOrWhiteSpace())
			{
				return false;
			}

			return Regex.IsMatch(email, emailRegex, RegexOptions.IgnoreCase);
		}
	}
}
