namespace GalneZo.AppCore.Exam;

/// <summary>
/// What submitting an examination produced.
/// </summary>
public enum SubmitOutcome
{
    /// <summary>Marked; the service has a result to present.</summary>
    Marked,

    /// <summary>Recorded and the marker was woken, but no result exists yet.</summary>
    StillMarking,

    /// <summary>Nothing was recorded, so there is nothing to mark.</summary>
    NoAnswers,

    /// <summary>The service refused.</summary>
    Failed,

    /// <summary>Taking the examination into a review mode rather than finishing it.</summary>
    Reviewed,
}
