/*
 * Validation attribute that fails a value whose string form matches script markers: javascript:
 * URLs, several HTML tags, on…= attributes, and eval or timer calls.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace GalneZo.Domain.Helper
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class JavaScriptInjectionCheckAttribute : ValidationAttribute
    {
        /// <summary>
        /// Only javascript: is bounded by a word boundary; the other parts match as substrings, so
        /// "evaluate" or "position=" also match.
        /// </summary>
        private static readonly Regex  JavaScriptInjectionPattern = new Regex(
        @"(?i)(\bjavascript:|<script|<object|<embed|<applet|<form|<input|<textarea|on\w*=|eval|setTimeout|setInterval)", 
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public override bool IsValid(object value)
        {
            // Null passes, so pair this attribute with Required when a value must be present.
            if (value == null) return true;

            // Values that are not strings are tested through their ToString form.
            string input = value.ToString();

            // Check for potential JavaScript injection
            return !JavaScriptInjectionPattern.IsMatch(input);
        }

        public override string FormatErrorMessage(string name)
        {
            return $"The field {name} contains potentially dangerous JavaScript.";
        }
    }
}
