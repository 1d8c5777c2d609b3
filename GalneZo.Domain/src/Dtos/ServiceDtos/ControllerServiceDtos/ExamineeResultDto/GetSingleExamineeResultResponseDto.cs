/*
 * Response for fetching one examinee result, typed with the ExamineeResult database model.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class GetSingleExamineeResultResponseDto : BaseResponseDto<ExamineeResult>
    {
    }
}
