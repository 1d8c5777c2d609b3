/*
 * Response for listing examinee results. It carries a List of ExamineeResultsResponseModel rather
 * than the ExamineeResult database model used by the single-result response.
 */
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationResultsServiceModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class GetAllExamineeResultResponseDto : BaseResponseDto<List<ExamineeResultsResponseModel>>
    {
    }
}
