/*
 * Request for adding a question type. It is typed with QuestionTypeControllerRequestModel, the
 * same model the update request uses, so both operations accept one shape.
 */
using GalneZo.Domain.Models;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.QuestionTypeControllerService;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionTypeDtos
{
    public class AddQuestionTypeRequestDto : BaseRequestDto<QuestionTypeControllerRequestModel>
    {
    }
   

    
}
