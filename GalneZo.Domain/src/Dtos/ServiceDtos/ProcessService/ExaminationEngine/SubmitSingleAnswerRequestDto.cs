/*
 * Request to submit one answer, sharing ExamineeAnswerApiRequestModel with
 * AddExamineeAnswerRequestDto.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class SubmitSingleAnswerRequestDto : BaseRequestDto<ExamineeAnswerApiRequestModel>
    {
    }
}
