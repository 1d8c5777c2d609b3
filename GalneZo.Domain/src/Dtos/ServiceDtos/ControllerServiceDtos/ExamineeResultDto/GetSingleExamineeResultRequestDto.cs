/*
 * Request for fetching one examinee result, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class GetSingleExamineeResultRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
