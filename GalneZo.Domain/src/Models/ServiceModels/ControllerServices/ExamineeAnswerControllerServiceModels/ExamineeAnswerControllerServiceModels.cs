namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

public class ExamineeAnswerApiRequestModel
{
    public long SessionId { get; set; }
    public long QuestionId { get; set; }
    public string Answer { get; set; } = string.Empty;
    public string? ImageAnswer { get; set; }
    public DateTime TimeAnswered { get; set; }
}

public class ExamineeAnswerApiMultipleRequestModel
{
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<ExamineeAnswerApiRequestModel> Answers { get; set; } = new();
}

public class ExamineeAnswerApiUpdateRequestModel : ExamineeAnswerApiRequestModel
{
    public long Id { get; set; }
}

/// <summary>The marking of one practice answer.</summary>
public class PracticeCheckModel
{
    /// <summary>
    /// Nullable, so readers must treat null apart from false.
    /// </summary>
    public bool? IsCorrect { get; set; }
    public string? CorrectAnswer { get; set; }
    public string? Explanation { get; set; }
}
