namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

/// <summary>
/// Adds two query options beside the string body; they default to null and false.
/// </summary>
public class GetAllExaminationRequestDto: BaseRequestDto<string>
{
    /// <summary>Filter to exams of this examination body.</summary>
    public long? ExaminationBodyId { get; set; }

    /// <summary>
    /// Include portal-only exams in the list. Default false.
    /// </summary>
    public bool IncludePortalOnly { get; set; }
}
