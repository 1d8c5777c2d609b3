#nullable disable

namespace GalneZo.AppCore.Exam
{
    /// <summary>
    /// JsonSerializerContext whose metadata is generated at compile time for serializing the exam session.
    /// </summary>
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalneZo.AppCore.Exam.ExamAttempt))]
    internal sealed partial class ExamJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
