/*
 * Request for updating an examinee result, typed with the ExamineeResult database model just as
 * the add request is.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class UpdateExamineeResultRequestDto : BaseRequestDto<ExamineeResult>
    {
    }
   
}
