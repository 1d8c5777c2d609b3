/*
 * Request type for adding an examinee result, typed directly with the ExamineeResult database
 * model and adding no members.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExamineeResultDto
{
    public class AddExamineeResultRequestDto : BaseRequestDto<ExamineeResult>
    {
    }
    
}
