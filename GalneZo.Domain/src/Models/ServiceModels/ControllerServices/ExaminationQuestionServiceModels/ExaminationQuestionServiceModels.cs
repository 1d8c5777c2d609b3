namespace GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationQuestionServiceModels;

/// <summary>One question as the exam screen gets it; Answer is the answer already saved.</summary>
public class ExamainationAPIGetSingleResponseModel
{
    public long Id { get; set; }
    public long QuestionTypeId { get; set; }
    public string? Question { get; set; }
    public long? TopicId { get; set; }
    public string? TopicName { get; set; }
    public string? QuestionImage { get; set; }
    public string? QuestionAudio { get; set; }
    public string? QuestionVideo { get; set; }
    public string? StructuredData { get; set; }
    public List<string> QuestionAnswers { get; set; } = new();
    /// <summary>
    /// An image belongs to the option whose text equals its Text, not to a position in
    /// QuestionAnswers.
    /// </summary>
    public List<QuestionAnswerImage> QuestionAnswerImages { get; set; } = new();
    public TimeSpan ExamTime { get; set; }
    /// <summary>
    /// Starts null, unlike Question's options, which start as an empty list.
    /// </summary>
    public string? Answer { get; set; }
}

/// <summary>The picture shown for the option whose text is Text.</summary>
public class QuestionAnswerImage
{
    public string Text { get; set; } = string.Empty;
    public string ImageUrl { get; set; } = string.Empty;
}

public class ExamainationAPIGetAllResponse { }

public class ExaminationQuestionAPIRequestModel
{
    public string Question { get; set; } = string.Empty;
    public string Answer { get; set; } = string.Empty;
    public TimeSpan ExamTime { get; set; }
    public long ExaminationId { get; set; }
    public long QuestionTypeId { get; set; }
    /// <summary>
    /// Raw bytes of the question's image. It is nullable, so a request may carry no image.
    /// </summary>
    public byte[]? ImageFile { get; set; }
}

/// <summary>
/// Carries every field of the add form plus the Id of the question to change.
/// </summary>
public class ExaminationQuestionAPIRequestUpdateModel : ExaminationQuestionAPIRequestModel
{
    public long Id { get; set; }
}

/// <summary>
/// Keeps the single Answer it inherits alongside the Answers list.
/// </summary>
public class ExaminationQuestionWithMultipleAnswersAPIRequestModel : ExaminationQuestionAPIRequestModel
{
    public List<string> Answers { get; set; } = new();
}

public class QuestionAudioUploadRequest { }

public class QuestionAudioUploadResponse { }

public class QuestionImageUploadRequest { }

public class QuestionImageUploadResponse { }

public class QuestionVideoUploadRequest { }

public class QuestionVideoUploadResponse { }
