/*
 * Feature switches are stored as rows that pair a string key with an on/off flag. Features holds
 * each key's spelling and, in All, the text that describes it. FeatureSwitchModel carries a key,
 * its description and its flag together, combining a constant's entry in All with a stored flag.
 * IsOn starts as true in both the row and the model, so a switch is on unless it is set off.
 */
using GalneZo.Domain.Models.DatabaseModels;
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Models.DatabaseModels.FeatureModels
{
    public class FeatureSwitch : BaseDatabaseClass
    {
        /// <summary>
        /// The longest key here, "paywall-after-result", is 20 characters, so every constant fits
        /// within this 40-character limit.
        /// </summary>
        [MaxLength(40)]
        public string Key { get; set; } = string.Empty;
        public bool IsOn { get; set; } = true;
    }

    /// <summary>Every switch a build may read — one spelling, here.</summary>
    public static class Features
    {
        /// <summary>
        /// Each key is lower-case and hyphenated. The same constant serves as a stored Key and as
        /// the first item of its entry in All.
        /// </summary>
        public const string PaywallWelcome = "paywall-welcome";
        public const string PaywallAfterResult = "paywall-after-result";
        public const string ReviewPrompts = "review-prompts";
        public const string Leaderboards = "leaderboards";
        public const string Messages = "messages";
        public const string Drills = "drills";
        public const string Readiness = "readiness";
        public const string StudyPlan = "study-plan";
        public const string Invites = "invites";
        public const string ShareCards = "share-cards";
        public const string Reminders = "reminders";
        public const string OfflinePapers = "offline-papers";
        public const string ReferralRewards = "referral-rewards";

        /// <summary>The switches and what each one turns on — the admin page lists these, so a new
        /// switch is added once, here.</summary>
        public static readonly (string Key, string Description)[] All =
        {
            (PaywallWelcome, "Welcome sheet: Plans once after signing in on Free"),
            (PaywallAfterResult, "\"Want every paper?\" card after a marked paper on Free"),
            (ReviewPrompts, "Store rating dialog at happy moments"),
            (Leaderboards, "Weekly leaderboards"),
            (Messages, "In-app messages and competition alerts on Home"),
            (Drills, "Daily drills"),
            (Readiness, "\"How ready am I?\""),
            (StudyPlan, "This week's plan and the real-exam question"),
            (Invites, "Invite friends"),
            (ShareCards, "Share a result or streak as a picture"),
            (Reminders, "Daily study reminder (set on the phone)"),
            (OfflinePapers, "Download papers to take offline"),
            (ReferralRewards, "A free week of Standard for each invited friend who pays"),
        };
    }

    /// <summary>
    /// IsOn defaults to true here as well, so a model built without a stored flag reports its
    /// switch as on.
    /// </summary>
    public sealed class FeatureSwitchModel
    {
        public string Key { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public bool IsOn { get; set; } = true;
    }
}
