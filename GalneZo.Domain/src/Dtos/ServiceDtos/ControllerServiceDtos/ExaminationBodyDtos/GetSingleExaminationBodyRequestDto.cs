/*
 * Request whose payload is an IDPayload; it adds nothing to its base.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;

public class GetSingleExaminationBodyRequestDto: BaseRequestDto<IDPayload>
{

}
