/*
 * Request envelope whose payload is an ExamineeAnswerApiUpdateRequestModel; it declares no further
 * members beyond its base.
 */
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeAnswerDtos;

public class UpdateExamineeAnswerRequestDto: BaseRequestDto<ExamineeAnswerApiUpdateRequestModel>
{
    
}
