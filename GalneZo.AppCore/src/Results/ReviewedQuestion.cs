namespace GalneZo.AppCore.Results;

/// <summary>
/// One section's score, formatted for the results screen as text, with an optional
/// numeric value.
/// </summary>
public sealed record SectionScore(string Name, string? Score, double? Value);

/// <summary>
/// One reviewed question: the question, the student's answer, the correct answer,
/// an explanation, whether the answer was correct, if known, and the mark suggested for it.
/// </summary>
public sealed record ReviewedQuestion(
    int Number,
    string QuestionHtml,
    string YourAnswer,
    string CorrectAnswer,
    string Explanation,
    bool? IsCorrect,
    string? SuggestedMark = null);
