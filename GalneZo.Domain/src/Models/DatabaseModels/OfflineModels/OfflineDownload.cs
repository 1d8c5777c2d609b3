namespace GalneZo.Domain.Models.DatabaseModels.OfflineModels;

/// <summary>
/// A paper downloaded for offline study, and when that copy stops opening.
/// </summary>
public class OfflineDownload : BaseDatabaseClass
{
    public long UserId { get; set; }
    public long ExaminationId { get; set; }
    public DateTime ExpiresOn { get; set; }
}

/// <summary>What the app receives for an offline copy.</summary>
public sealed class OfflineDownloadModel
{
    public long ExaminationId { get; set; }
    /// <summary>When the copy stops opening.</summary>
    public DateTime ExpiresOn { get; set; }
    public int Active { get; set; }
    /// <summary>Whose account the copy was given to.</summary>
    public string Watermark { get; set; } = string.Empty;
}
