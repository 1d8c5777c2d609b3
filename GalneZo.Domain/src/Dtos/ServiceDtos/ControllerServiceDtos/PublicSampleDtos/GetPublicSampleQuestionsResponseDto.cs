/*
 * Shapes the public sample-question response. It holds one PublicSampleQuestionsDto that names an
 * examination body and an examination and holds PublicSampleQuestion items, each with its options,
 * answer and answer description.
 */
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.PublicSampleDtos
{
    public class GetPublicSampleQuestionsResponseDto : BaseResponseDto<PublicSampleQuestionsDto>
    {
    }

    public class PublicSampleQuestionsDto
    {
        public long ExaminationBodyId { get; set; }
        public string ExaminationBodyName { get; set; } = string.Empty;
        public string ExaminationName { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to an empty list, so an unset Questions is empty rather than null.
        /// </summary>
        public IEnumerable<PublicSampleQuestion> Questions { get; set; } = new List<PublicSampleQuestion>();
    }

    public class PublicSampleQuestion
    {
        public long Id { get; set; }
        public string Question { get; set; } = string.Empty;
        public IEnumerable<string> Options { get; set; } = new List<string>();
        public string Answer { get; set; } = string.Empty;
        public string AnswerDescription { get; set; } = string.Empty;
    }
}
