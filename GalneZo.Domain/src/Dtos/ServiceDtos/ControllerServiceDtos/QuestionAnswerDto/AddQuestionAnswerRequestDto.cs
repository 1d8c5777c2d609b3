/*
 * Request for adding a question answer, typed directly with the QuestionAnswer database model.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class AddQuestionAnswerRequestDto : BaseRequestDto<QuestionAnswer>
    {
    }

    
}
