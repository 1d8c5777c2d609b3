namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionReportServiceModels;

public class SubmitQuestionReportRequestModel
{
    public long QuestionId { get; set; }
    /// <summary>
    /// Reason and Comment start as empty strings, not null.
    /// </summary>
    public string Reason { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
}
