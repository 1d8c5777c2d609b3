using GalneZo.Domain.Models.DatabaseModels;
using System;
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.EngagementModels
{
    /// <summary>
    /// One engagement email to one learner, kept after it is sent.
    /// </summary>
    public class EngagementEmail : BaseDatabaseClass
    {
        public long UserId { get; set; }

        /// <summary>The segment's Key, so the sent-log answers what a learner last received.</summary>
        [MaxLength(50)]
        public string Segment { get; set; } = string.Empty;
        [MaxLength(200)]
        public string Subject { get; set; } = string.Empty;

        /// <summary>Sent here means accepted by Brevo's API, not delivered to an inbox.</summary>
        [MaxLength(20)]
        public string Status { get; set; } = EngagementEmailStatus.Sent;

        /// <summary>Null while the row only records the decision to send (<see cref="EngagementEmailStatus.Queued"/>)
        /// — queued is not sent.</summary>
        public DateTime? SentOn { get; set; }

        /// <summary>
        /// This is nullable and holds at most 300 characters.
        /// </summary>
        [MaxLength(300)]
        public string? Error { get; set; }
    }

    /// <summary>
    /// These are the values Status holds, stored exactly as spelled here. A new row defaults to
    /// Sent, so a row that only records the decision to send must set Queued itself.
    /// </summary>
    public static class EngagementEmailStatus
    {
        /// <summary>The run has decided to send and a courier owns the attempt — the learner is NOT notified yet.</summary>
        public const string Queued = "Queued";
        public const string Sent = "Sent";
        public const string Failed = "Failed";

        /// <summary>A queued row younger than this is an attempt in flight, so the next run leaves the learner alone
        /// rather than queueing a second mail.</summary>
        public static readonly TimeSpan InFlightWindow = TimeSpan.FromHours(2);
    }
}
