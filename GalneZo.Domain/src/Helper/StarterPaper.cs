namespace GalneZo.Domain.Helper
{
    /// <summary>
    /// Which free paper a new user lands in: a "start here" or diagnostic paper first, then general
    /// papers, then format practice; within each, the shortest timed paper, then the fewest questions.
    /// Empty papers are never a beginning.
    /// </summary>
    public static class StarterPaper
    {
        /// <summary>Priority in ordering: the true start first, then untagged papers, with practice
        /// formats — Writing, Speaking, Essay, Letter — last.</summary>
        public static int Priority(string? name)
        {
            // A null name ranks as untagged, priority 1.
            var n = name ?? string.Empty;
            // Start tags are tested first, so "Diagnostic Writing" ranks 0.
            if (n.Contains("Start Here", StringComparison.OrdinalIgnoreCase) ||
                n.Contains("Diagnostic", StringComparison.OrdinalIgnoreCase))
                return 0;
            if (n.Contains("Writing", StringComparison.OrdinalIgnoreCase) ||
                n.Contains("Speaking", StringComparison.OrdinalIgnoreCase) ||
                n.Contains("Essay", StringComparison.OrdinalIgnoreCase) ||
                n.Contains("Letter", StringComparison.OrdinalIgnoreCase))
                return 2;
            return 1;
        }

        /// <summary>
        /// Zero or negative time counts as untimed and sorts after every timed paper. Ties keep
        /// input order. Returns default when no paper has questions.
        /// </summary>
        public static T? Pick<T>(IEnumerable<T> freePapers, Func<T, string?> name, Func<T, TimeSpan> time, Func<T, int> questions) =>
            freePapers.Where(p => questions(p) > 0)
                .OrderBy(p => Priority(name(p)))
                .ThenBy(p => time(p) > TimeSpan.Zero ? time(p) : TimeSpan.MaxValue)
                .ThenBy(questions)
                .FirstOrDefault();
    }
}
