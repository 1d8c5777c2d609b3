using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace GalneZo.Domain.Models.DatabaseModels.DrillModels
{
    public class DrillDay : BaseDatabaseClass
    {
        public long UserId { get; set; }

        /// <summary>The learner's own day (local, at UTC midnight) — a learner has one drill a day.</summary>
        public DateTime Day { get; set; }
        public long ExaminationBodyId { get; set; }

        /// <summary>The drill's questions, comma-joined in order.</summary>
        [MaxLength(400)]
        public string QuestionIds { get; set; } = string.Empty;

        /// <summary>The ids answered so far — the drill resumes where it was left.</summary>
        [MaxLength(400)]
        public string AnsweredIds { get; set; } = string.Empty;
        public int Correct { get; set; }

        /// <summary>Set with the last answer of the drill.</summary>
        public DateTime? CompletedOn { get; set; }
    }

    /// <summary>
    /// A full drill takes about 8 × 45 = 360 seconds, which is six minutes.
    /// </summary>
    public static class DrillRules
    {
        /// <summary>Eight questions a day — a short sitting.</summary>
        public const int Size = 8;

        /// <summary>No more than three of them may be reviews, and no more than six may come from papers.</summary>
        public const int MaxReviews = 3;
        /// <summary>
        /// With Size at 8, reviews can fill at most 3 places and papers at most 6.
        /// </summary>
        public const int MaxPapers = 6;

        /// <summary>The rough time one question takes, in seconds.</summary>
        public const int SecondsPerQuestion = 45;

        /// <summary>The objective types a drill draws on — single-choice, multi, T/F/NG, matching, ordering,
        /// numeric, table — each marked the moment it is answered.</summary>
        public static readonly long[] Types =
        {
            QuestionTypeConstant.TextQuestionSingleChoiceObjectiveAnswer,
            QuestionTypeConstant.TextQuestionMultipleChoiceObjectiveAnswer,
            QuestionTypeConstant.TextQuestionTrueFalseNotGivenAnswer,
            QuestionTypeConstant.TextQuestionMatchingAnswer,
            QuestionTypeConstant.TextQuestionOrderingAnswer,
            QuestionTypeConstant.TextQuestionNumericAnswer,
            QuestionTypeConstant.TextQuestionTableGridAnswer,
        };

        /// <summary>
        /// These card types set up the questions after them. Such a card is never picked itself,
        /// and it rules out the questions that follow it until the next demarcator.
        /// </summary>
        public static readonly long[] Stimuli =
        {
            QuestionTypeConstant.Passage,
            QuestionTypeConstant.Record,
            QuestionTypeConstant.Audio,
            QuestionTypeConstant.Video,
        };

        /// <summary>
        /// This writes ids with no spaces, as Split reads them: 12, 40, 7 gives "12,40,7". Eight
        /// ids of up to 19 digits plus seven commas take at most 159 characters, inside the 400 the
        /// id columns allow.
        /// </summary>
        public static string Join(IEnumerable<long> ids) => string.Join(",", ids);

        /// <summary>
        /// Null or empty input gives an empty list. An entry that is not a positive number is
        /// dropped rather than thrown on, so "12,,x,-3,7" gives 12 and 7. Order and duplicates are
        /// kept.
        /// </summary>
        public static List<long> Split(string csv) =>
            (csv ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => long.TryParse(s, out long id) ? id : 0)
                .Where(id => id > 0)
                .ToList();
    }

    /// <summary>The drill the app answers today for one examination body — objective questions only, so
    /// marking stays exact on a long flight.</summary>
    public sealed class DrillModel
    {
        public long ExaminationBodyId { get; set; }
        /// <summary>The learner's local date, as yyyy-MM-dd — the key a client quotes back when it
        /// submits an answer from the cached copy of this drill.</summary>
        public string Day { get; set; } = string.Empty;
        public List<ExamainationAPIGetSingleResponseModel> Questions { get; set; } = new List<ExamainationAPIGetSingleResponseModel>();
        public List<long> AnsweredIds { get; set; } = new List<long>();
        public int Correct { get; set; }
        public bool IsComplete { get; set; }
        public int Minutes { get; set; }
        /// <summary>Why there are no questions, so the screen says that rather than looking broken or empty.</summary>
        public string? Message { get; set; }
    }

    /// <summary>The Home card's question — whether today's drill exists and how far it has got — so the
    /// app does not have to load the questions to count them.</summary>
    public sealed class DrillSummaryModel
    {
        /// <summary>False when there is no drill today.</summary>
        public bool Exists { get; set; }
        public long ExaminationBodyId { get; set; }
        public int Total { get; set; }
        public int Answered { get; set; }
        public int Correct { get; set; }
        public bool IsComplete { get; set; }
        /// <summary>Days of this week the learner has done a drill — the Home card's streak copy.</summary>
        public int DoneThisWeek { get; set; }
    }

    public sealed class DrillAnswerRequestModel
    {
        /// <summary>
        /// This must match the yyyy-MM-dd Day the drill was served with.
        /// </summary>
        public string Day { get; set; } = string.Empty;
        public long ExaminationBodyId { get; set; }
        public long QuestionId { get; set; }
        /// <summary>Objective answer only.</summary>
        public string Answer { get; set; } = string.Empty;
    }

    public sealed class DrillAnswerResultModel
    {
        public int Answered { get; set; }
        public int Total { get; set; }
        public int Correct { get; set; }
        public bool IsComplete { get; set; }
        /// <summary>
        /// Check is never null on a new result, so it can be read without a null test.
        /// </summary>
        public PracticeCheckModel Check { get; set; } = new PracticeCheckModel();
    }
}
