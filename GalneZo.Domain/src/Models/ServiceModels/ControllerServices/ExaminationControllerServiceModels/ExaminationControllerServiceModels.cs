namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;

/// <summary>One paper of an exam body.</summary>
public class ExaminationAPIResponseModel
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? ExaminationBodyName { get; set; }
    public long ExaminationTeirId { get; set; }
    public int NumberOfQuestions { get; set; }
    public int NumberOfExaminationQuestions { get; set; }
    public TimeSpan Examtime { get; set; }
    public bool hasActiveCompetition { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<string> ActiveCompetition { get; set; } = new();
}

public class ExaminationAPIAddRequestModel { }

public class ExaminationAPIUpdateRequestModel { }

public class ExaminationStatsModel { }
