/*
 * Scoring response: a StringPayload plus an integer Percentage and a ResultDetails string.
 * GroupQuestionsDto pairs a group name with its list of ExaminationQuestion items.
 */
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;

namespace GalneZo.Domain.Dtos.ServiceDtos.ProcessService.AnswerEngine
{
    public class ScoreAnswersResponseDto : BaseResponseDto<StringPayload>
    {
        public int Percentage { get; set; }
        public string ResultDetails { get; set; }
    }

    public class GroupQuestionsDto
    {
        public string GroupName { get; set; }
        public List<ExaminationQuestion> Questions { get; set; }
    }
}
