namespace GalneZo.Domain.Models.ServiceModels.ProcessServices.ExaminationEngine;

/// <summary>Whether a submitted session is marked yet, and its result once it is.</summary>
public class SessionResultStatusModel
{
    public bool IsReady { get; set; }
    public int Percentage { get; set; }
    public string ResultContent { get; set; } = string.Empty;
}

public class SingleExaminationApiRequestModel { }
