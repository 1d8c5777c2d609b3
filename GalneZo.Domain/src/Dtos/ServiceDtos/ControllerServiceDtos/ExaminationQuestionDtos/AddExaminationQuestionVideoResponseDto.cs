/*
 * Response whose payload is a QuestionVideoUploadResponse; it declares no further members beyond
 * its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class AddExaminationQuestionVideoResponseDto : BaseResponseDto<QuestionVideoUploadResponse>
{
}
