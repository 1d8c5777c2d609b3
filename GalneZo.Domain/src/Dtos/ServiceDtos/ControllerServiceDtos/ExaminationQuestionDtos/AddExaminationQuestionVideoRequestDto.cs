/*
 * Request envelope whose payload is a QuestionVideoUploadRequest; it declares no further members
 * beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class AddExaminationQuestionVideoRequestDto : BaseRequestDto<QuestionVideoUploadRequest>
{
}
