using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalneZo.Domain.Models.DatabaseModels.ContributorModels
{
    /// <summary>
    /// A payout made to a contributor.
    /// </summary>
    public class ContributorPayout : BaseDatabaseClass
    {
        /// <summary>
        /// Owner of the payout. The type carries no navigation property for it.
        /// </summary>
        public long ContributorUserId { get; set; }
        /// <summary>Examinations covered by this payout.</summary>
        public int ExaminationCount { get; set; }
        /// <summary>The rate applied per examination when the payout was recorded (history is kept even if the profile changes).</summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal RatePerExamination { get; set; }
        /// <summary>
        /// Stored to two decimal places, beside the count and the rate it was paid on.
        /// </summary>
        [Column(TypeName = "decimal(18,2)")]
        public decimal Amount { get; set; }
        public long CurrencyId { get; set; }
        public DateTime PaidOn { get; set; }
        [MaxLength(200)] public string? Reference { get; set; }
        [MaxLength(1000)] public string? Notes { get; set; }
        /// <summary>
        /// Starts as an empty list, so items can be added to a new payout before any are loaded.
        /// </summary>
        public virtual ICollection<ContributorPayoutItem> Items { get; set; } = new List<ContributorPayoutItem>();
    }

    /// <summary>One examination covered by a payout.</summary>
    public class ContributorPayoutItem
    {
        [Key] public long Id { get; set; }
        /// <summary>
        /// Foreign key to the owning payout. ContributorPayout is the navigation for the same link.
        /// </summary>
        public long ContributorPayoutId { get; set; }
        public ContributorPayout? ContributorPayout { get; set; }
        public long ExaminationId { get; set; }
        /// <summary>Snapshot of the examination name, so History still reads when an examination is renamed or deleted.</summary>
        [MaxLength(500)] public string ExaminationName { get; set; } = string.Empty;
        public int QuestionCount { get; set; }
    }
}
