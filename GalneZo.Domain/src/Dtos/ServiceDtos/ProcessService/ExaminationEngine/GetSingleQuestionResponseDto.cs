/*
 * Response for one question: the ExamainationAPIGetSingleResponseModel, plus questionNumber and
 * TotalQuestions to give its position, such as 3 of 40.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class GetSingleQuestionResponseDto : BaseResponseDto<ExamainationAPIGetSingleResponseModel>
    {
        public int questionNumber { get; set; }
        public int TotalQuestions { get; set; }
    }
}
