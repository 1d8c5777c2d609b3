namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationResultsServiceModels;

/// <summary>One row of the results list.</summary>
public class ExamineeResultsResponseModel
{
    public long Id { get; set; }
    public long SessionId { get; set; }
    public long? ExaminationBodyId { get; set; }
    public string? ExaminationName { get; set; }
    /// <summary>
    /// A whole number, so any fraction of a percent is gone by the time it gets here.
    /// </summary>
    public int Percentage { get; set; }
    public string? ScoreLabel { get; set; }
    public bool IsPractice { get; set; }
    public DateTime DateCreated { get; set; }
}
