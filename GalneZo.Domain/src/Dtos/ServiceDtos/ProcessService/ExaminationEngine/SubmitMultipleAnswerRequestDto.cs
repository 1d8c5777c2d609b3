/*
 * Request to submit several answers at once, typed with ExamineeAnswerApiMultipleRequestModel.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.ExaminationEngine
{
    public class SubmitMultipleAnswerRequestDto : BaseRequestDto<ExamineeAnswerApiMultipleRequestModel>
    {
    }
}
