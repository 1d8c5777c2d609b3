/*
 * Response whose payload is one ExamineeAnswer database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class GetSingleExamineeAnswerResponseDto: BaseResponseDto<ExamineeAnswer>
{
    
}
