/*
 * Request for deleting an examinee result, closing BaseRequestDto over IDPayload.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class DeleteExamineeResultRequestDto : BaseRequestDto<IDPayload>
    {
    }
}
