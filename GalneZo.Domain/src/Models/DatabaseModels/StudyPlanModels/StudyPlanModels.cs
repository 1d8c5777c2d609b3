namespace GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;

/// <summary>This week's plan for one exam.</summary>
public class StudyPlanModel
{
    public int Done { get; set; }
    public List<StudyPlanItem> Items { get; set; } = new();
    public int? Target { get; set; }
    public int? Predicted { get; set; }
    public bool AskOutcome { get; set; }
}

/// <summary>One thing to do this week; Action is one of PlanActions.</summary>
public class StudyPlanItem
{
    public string Key { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Detail { get; set; } = string.Empty;
    public bool Done { get; set; }
    public string Action { get; set; } = string.Empty;
}

public class StudyTargetRequestModel
{
    public long ExaminationBodyId { get; set; }
    public int? Target { get; set; }
}

public class ExamOutcomeRequestModel
{
    public long ExaminationBodyId { get; set; }
    public bool TookRealExam { get; set; }
    public int? RealScore { get; set; }
}
