using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace GalneZo.Domain.Helper
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class SqlInjectionCheckAttribute : ValidationAttribute
    {
        /// <summary>
        /// Keywords match only as whole words, so e.g. "in" within "Linda" does not match.
        /// A single ';' is enough to match.
        /// </summary>
        private static readonly Regex  SqlInjectionPattern = new Regex
        (@"(?i)(\b(select|insert|update|delete|drop|alter|grant|revoke|truncate|exec|xp_cmdshell|union|or|and|like|between|in|not)\b|;|--|/\*)",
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
