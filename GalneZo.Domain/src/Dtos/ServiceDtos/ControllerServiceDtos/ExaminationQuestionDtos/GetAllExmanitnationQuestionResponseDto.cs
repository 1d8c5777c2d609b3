/*
 * Response whose payload is a list of ExamainationAPIGetAllResponse items; it declares no further
 * members of its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class GetAllExmanitnationQuestionResponseDto: BaseResponseDto<List<ExamainationAPIGetAllResponse>>
{
    
}
