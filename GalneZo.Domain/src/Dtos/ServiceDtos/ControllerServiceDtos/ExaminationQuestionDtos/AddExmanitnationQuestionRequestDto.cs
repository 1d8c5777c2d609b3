/*
 * Request envelope whose payload is an ExaminationQuestionAPIRequestModel; it declares no further
 * members beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class AddExmanitnationQuestionRequestDto: BaseRequestDto<ExaminationQuestionAPIRequestModel>
{
    
}
