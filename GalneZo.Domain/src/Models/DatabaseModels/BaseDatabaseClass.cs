namespace GalneZo.Domain.Models.DatabaseModels;

/// <summary>The columns every stored row carries.</summary>
public class BaseDatabaseClass
{
    public long Id { get; set; }
    public DateTime DateCreated { get; set; }
    public long CreatedById { get; set; }
    public long LastUpdatedBy { get; set; }
    public DateTime LastUpdatedOn { get; set; }
}
