/*
 * Checks the shape of an email address with no network lookup. The domain is first converted to
 * its ASCII (IDNA) form, then the whole address is matched against a single pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace GameSparksModules
{

    public class Utilities
    {
        public static bool IsValidEmail(string email)
        {
            var valid = false;
            if (String.IsNullOrEmpty(email))
                return false;

            // Use IdnMapping class to convert Unicode domain names. 
            try
            {
                // Everything after the first '@' is passed to DomainMapper. A domain that
                // IdnMapping cannot convert throws ArgumentException, and the address is rejected.
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper, RegexOptions.None);
            }
            catch (ArgumentException)
            {
                return false;
            }

            if (valid)
                return false;

            // Return true if email is in valid e-mail format. 
            return Regex.IsMatch(email,
                   @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                   @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-0-9a-z]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                   RegexOptions.IgnoreCase);
        }

        private static string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            var idn = new System.Globalization.IdnMapping();

            // Group 2 is the domain text and group 1 is the '@', which is added back in front of
            // it.
            var domainName = match.Groups[2].Value;
            domainName = idn.GetAscii(domainName);
            return match.Groups[1].Value + domainName;
        }
    }

}
