using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExamineeAnswerControllerServiceModels;

namespace GalneZo.Domain.Models.DatabaseModels.ReviewModels;

public class ReviewSummaryModel
{
    public int Active { get; set; }
    public int DueNow { get; set; }
    public DateTime? NextDueOn { get; set; }
}

public class ReviewDueModel
{
    public List<ExamainationAPIGetSingleResponseModel> Questions { get; set; } = new();
}

public class ReviewAnswerRequestModel
{
    public long QuestionId { get; set; }
    public string Answer { get; set; } = string.Empty;
}

public class ReviewAnswerResultModel
{
    public PracticeCheckModel? Check { get; set; }
}
