/*
 * Response whose payload is a QuestionImageUploadResponse; it declares no further members beyond
 * its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationQuestionDtos;

public class AddExaminationQuestionImageResponseDto : BaseResponseDto<QuestionImageUploadResponse>
{
}
