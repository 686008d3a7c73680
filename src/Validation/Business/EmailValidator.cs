/*
 * Checks one trimmed address, or a comma- or semicolon-separated list, against one shared regular
 * expression.
 */
using System;
using System.Text.RegularExpressions;

namespace ALTENOR.Validation.Business
{
	public static class EmailValidator
	{
		static Regex regexValidEmail = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");

		public static bool ValidateEmail(string email)
		{
			return regexValidEmail.IsMatch(email.Trim());
		}

		public static bool ValidateEmails(string emails)
		{
			// Empty entries are dropped, so an empty string returns true.
			var addresses = emails.Split(new [] {',', ';'}, StringSplitOptions.RemoveEmptyEntries);
			for (var i = 0; i < addresses.Length; i++)
			{
				if (!regexValidEmail.IsMatch(addresses[i].Trim())) return false;
			}
			return true;
		}
	}
}
