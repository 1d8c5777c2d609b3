using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace GalneZo.Domain.Helper
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class SqlInjectionCheckAttribute : ValidationAttribute
    {
        /// <summary>
        /// No word boundaries, so each alternative also matches inside longer words, e.g. "in"
        /// within "Linda". A single ';' is enough to match.
        /// </summary>
        private static readonly Regex  SqlInjectionPattern = new Regex
        (@"(?i)(select|insert|update|delete|drop|alter|grant|revoke|truncate|exec|xp_cmdshell|;|--|/\*|union|or|and|like|between|in|not)",
         RegexOptions.Compiled | RegexOptions.IgnoreCase
        );
        /// <summary>
        /// Null passes; any other value is tested as its ToString text.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value == null) return true;

            string input = value.ToString();

            // Check for potential SQL injection using regex pattern
            return !SqlInjectionPattern.IsMatch(input);
        }

        public override string FormatErrorMessage(string name)
        {
            return $"The field {name} contains potentially dangerous SQL syntax.";
        }
    }
}
