/*
 * Response whose payload is one ExamainationAPIGetSingleResponseModel; it declares no further
 * members of its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class GetSingleExmanitnationQuestionResponseDto: BaseResponseDto<ExamainationAPIGetSingleResponseModel>
{
    
}
