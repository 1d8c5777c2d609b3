/*
 * Response for several questions. It carries a List of ExamainationAPIGetSingleResponseModel, the
 * same model the single-question response carries on its own.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetMultipleQuestionsResponseDto : BaseResponseDto<List<ExamainationAPIGetSingleResponseModel>>
    {
    }
}
