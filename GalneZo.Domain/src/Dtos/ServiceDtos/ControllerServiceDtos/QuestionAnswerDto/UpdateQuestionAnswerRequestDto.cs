/*
 * Request for updating a question answer, typed with the QuestionAnswer database model just as the
 * add request is.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.QuestionAnswerDto
{
    public class UpdateQuestionAnswerRequestDto : BaseRequestDto<QuestionAnswer>
    {
    }
   

  
}
