namespace GalneZo.Domain.Models.DatabaseModels.TopicModels;

/// <summary>
/// Who assigned the topic set on a Questions row. Admins own their decisions: the
/// automated tagger never overwrites a row tagged "Admin". "AI-none" marks
/// a question the tagger could not place under the paper's subject, so it is never
/// retried and never counted as untagged.
/// </summary>
public static class TopicTaggedBy
{
    /// <summary>
    /// "AI-none" is a different string from "AI", so a test for exactly "AI" does not catch
    /// unplaced rows.
    /// </summary>
    public const string Ai = "AI";
    public const string Admin = "Admin";
    public const string AiUnplaced = "AI-none";
}
