namespace GalneZo.AppCore.Results;

/// <summary>
/// A result page, already parsed into section scores, reviewed questions and leftover notes.
/// We only work with numbers and text that's already sitting on the page.
/// </summary>
public sealed record ParsedResult(
    IReadOnlyList<SectionScore> Sections,
    IReadOnlyList<ReviewedQuestion> Questions,
    IReadOnlyList<string> Notes)
{
    public int CorrectCount => Questions.Count(q => q.IsCorrect == true);
    /// <summary>
    /// A question counts as marked only when it was judged and also carries a suggested mark.
    /// Unjudged questions are never counted as correct.
    /// </summary>
    public int MarkedCount => Questions.Count(q => q is { IsCorrect: not null, SuggestedMark: not null });

    /// The weakest part, only if there's more than one part. 
    /// A single score isn't a breakdown — there's nothing to compare it to.
    public SectionScore? Weakest =>
        Sections.Where(s => s.Value is not null)
                .OrderBy(s => s.Value)
                .FirstOrDefault() is { } lowest && Sections.Count(s => s.Value is not null) > 1 ? lowest : null;
}
