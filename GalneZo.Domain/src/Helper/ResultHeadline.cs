using System.Net;
using System.Text.RegularExpressions;

namespace GalneZo.Domain.Helper
{
    /// <summary>
    /// A result's headline: the overall score written into the marked result content when there
    /// is one, else the percentage.
    /// </summary>
    public static class ResultHeadline
    {
        /// <summary>
        /// Takes the text after a bold "Overall Score:" label, up to the next tag or '('.
        /// "&lt;b&gt;Overall Score:&lt;/b&gt; 7.5 (Band)" gives "7.5".
        /// </summary>
        private static readonly Regex Overall = new(
            @"<b>Overall Score:</b>\s*(?<score>[^<(]+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static string For(int percentage, string resultContent)
        {
            if (!string.IsNullOrEmpty(resultContent))
            {
                var m = Overall.Match(resultContent);
                if (m.Success)
                {
                    var score = WebUtility.HtmlDecode(m.Groups["score"].Value).Trim();
                    // A label followed only by whitespace falls back to the percentage.
                    if (score.Length > 0) return score;
                }
            }
            return $"{percentage}%";
        }
    }
}
