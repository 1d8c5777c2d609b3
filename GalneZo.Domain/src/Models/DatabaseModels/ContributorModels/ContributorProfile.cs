/*
 * Database record of a contributor's terms: owning user id, a per-examination rate as
 * decimal(18,2), a currency id, optional notes of up to 1000 characters, and an active flag that
 * starts true.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalneZo.Domain.Models.DatabaseModels.ContributorModels
{
    public class ContributorProfile : BaseDatabaseClass
    {
        public long UserId { get; set; }
        [Column(TypeName = "decimal(18,2)")]
        public decimal RatePerExamination { get; set; }
        public long CurrencyId { get; set; }
        [MaxLength(1000)] public string? Notes { get; set; }
        public bool IsActive { get; set; } = true;
    }
}
