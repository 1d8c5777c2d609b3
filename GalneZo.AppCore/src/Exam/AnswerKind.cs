namespace GalneZo.AppCore.Exam;

/// <summary>
/// How a question is answered, named as the API sends it.
/// </summary>
public enum AnswerKind
{
    /// <summary>
    /// Members are named as the API sends them, so renaming one breaks that match.
    /// </summary>
    Info,
    SingleChoice,
    MultipleChoice,
    ShortText,
    LongText,
    Numeric,
    Code,
    Sketch,
    Recording,
    Matching,
    Ordering,
    Cloze,
    Hotspot,
    TableGrid,
}

/// <summary>How the question itself reaches the person: plain text, spoken aloud on arrival,
/// a recording, or a video.</summary>
public enum QuestionPresentation { Text, Spoken, Recording, Video }
