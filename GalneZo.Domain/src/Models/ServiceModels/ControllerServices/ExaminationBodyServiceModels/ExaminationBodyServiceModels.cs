namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;

public class ExaminationBodyResponseModel
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? ImageUrl { get; set; }
    public int NumberOfExaminations { get; set; }
}

public class ExaminationBodyAPIRequestModel
{
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    /// <summary>
    /// Raw bytes of the body's image. It is nullable, so a request may carry no image.
    /// </summary>
    public byte[]? ImageFile { get; set; }
}

/// <summary>
/// Carries every field of the add form plus the Id of the body to change.
/// </summary>
public class UpdateExaminationBodyAPIRequestModel : ExaminationBodyAPIRequestModel
{
    public long Id { get; set; }
}
