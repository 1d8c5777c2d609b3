/*
 * Request with an IDPayload plus an IncludePortalOnly flag, which is false unless set.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationDto;

public class GetSingleExaminationRequestDto: BaseRequestDto<IDPayload>
{
    public bool IncludePortalOnly { get; set; }
}
