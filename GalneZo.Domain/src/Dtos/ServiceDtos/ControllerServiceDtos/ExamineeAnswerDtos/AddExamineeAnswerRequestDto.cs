/*
 * Request type for adding an examinee answer. It closes BaseRequestDto over
 * ExamineeAnswerApiRequestModel, the same model SubmitSingleAnswerRequestDto uses.
 */
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos
{
    public class AddExamineeAnswerRequestDto : BaseRequestDto<ExamineeAnswerApiRequestModel>
    {
    }
    
}
