namespace GalneZo.AppCore.Services;

/// <summary>
/// Where a quoted link leads. Kept separate from where navigation then goes, so resolving a link is
/// a plain value and testable without standing up a shell.
/// </summary>
public enum LinkTarget
{
    /// <summary>The Home route.</summary>
    Home,
    /// <summary>
    /// Every member, Home included, has a Routes constant of the same name.
    /// </summary>
    Exams,
    ExamBody,
    Paper,
    Results,
    Result,
    Plans,
    Me,
    Community,
    Post,
    Competitions,
    Competition,
    Ranking,
}
