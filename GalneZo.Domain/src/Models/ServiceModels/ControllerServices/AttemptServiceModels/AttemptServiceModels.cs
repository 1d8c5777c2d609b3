namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.AttemptServiceModels;

/// <summary>A paper's open session on the server, with the answers it already holds.</summary>
public class OpenAttemptModel
{
    public long SessionId { get; set; }
    public DateTime StartedUtc { get; set; }
    public List<OpenAttemptAnswer> Answers { get; set; } = new();
}

public class OpenAttemptAnswer
{
    public long QuestionId { get; set; }
    public string? Answer { get; set; }
    public string? ImageAnswerUrl { get; set; }
}

public class OpenAttemptListModel
{
    public List<OpenAttemptListItem> Attempts { get; set; } = new();
}

public class OpenAttemptListItem
{
    public long ExaminationId { get; set; }
    public string ExaminationName { get; set; } = string.Empty;
    public int Answered { get; set; }
    public int Total { get; set; }
}
