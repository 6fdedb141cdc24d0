using System.Text.RegularExpressions;

namespace RenvaLix.Models
{
    public static class Utilities
    {
        /// <summary>
        /// True for one address of the form name@domain.tld, with no spaces.
        /// </summary>
        public static bool IsValidEmailAddress(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
