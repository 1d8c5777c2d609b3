/*
 * Response whose payload is a list of ExamineeAnswer database models.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class GetAllExamineeAnswerResponseDto: BaseResponseDto<List<ExamineeAnswer>>
{
    
}
