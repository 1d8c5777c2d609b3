/*
 * Request envelope whose payload is an ExaminationQuestionAPIRequestUpdateModel; it declares no
 * further members of its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class UpdateExmanitnationQuestionRequestDto: BaseRequestDto<ExaminationQuestionAPIRequestUpdateModel>
{
    
}
