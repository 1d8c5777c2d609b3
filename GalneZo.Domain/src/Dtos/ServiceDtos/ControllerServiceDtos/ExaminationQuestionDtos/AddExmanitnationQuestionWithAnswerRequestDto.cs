/*
 * Request envelope whose payload is an ExaminationQuestionWithMultipleAnswersAPIRequestModel; it
 * declares no further members beyond its base type.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class AddExmanitnationQuestionWithAnswerRequestDto: BaseRequestDto<ExaminationQuestionWithMultipleAnswersAPIRequestModel>
{
    
}
