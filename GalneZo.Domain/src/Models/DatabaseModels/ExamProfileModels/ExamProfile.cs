using GalneZo.Domain.Models.DatabaseModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;

namespace GalneZo.Domain.Models.DatabaseModels.ExamProfileModels
{
    public class ExamProfile : BaseDatabaseClass
    {
        public long ExaminationBodyId { get; set; }

        /// <summary>How the exam reports results: one of <see cref="ExamScoreScales"/>. Percent is the
        /// default scale and suits any exam that gives none; the rest need a real one.</summary>
        [MaxLength(10)]
        public string ScoreScale { get; set; } = ExamScoreScales.Percent;

        /// <summary>The lowest score on the printed scale — IELTS bands start at 0, NEET marks at
        /// minus four — and the top, and the smallest step the exam awards.</summary>
        public decimal ScaleMin { get; set; }
        /// <summary>
        /// With ScaleMin at 0, these defaults make a 0–100 scale in whole steps, which matches the
        /// Percent default.
        /// </summary>
        public decimal ScaleMax { get; set; } = 100;
        public decimal ScaleStep { get; set; } = 1;

        /// <summary>What the scale is called in everyone's mouth: "Band", "Marks", "Grade" — empty
        /// means the scale's own name.</summary>
        [MaxLength(30)]
        public string ScaleLabel { get; set; } = string.Empty;

        /// <summary>The percentage a candidate must reach to pass, where the exam says so. Null means
        /// the exam has no pass line (IELTS, NEET), so no pass status is written.</summary>
        public decimal? PassPercent { get; set; }
        /// <summary>
        /// This is also the fallback ApplyTo writes when a blank label is saved.
        /// </summary>
        [MaxLength(30)]
        public string PassLabel { get; set; } = "Pass";

        /// <summary>The exam's sections, in the order a paper names them — "Writing Task 1", not
        /// "task-1". Empty means the questions' own groupings are shown as-is.</summary>
        [MaxLength(600)]
        public string SectionsJson { get; set; } = "[]";

        /// <summary>The letter grades an exam reports, highest first, and the lowest percentage each
        /// one carries — Grade scale only. Empty means there is no printed chart to show.</summary>
        [MaxLength(1000)]
        public string GradesJson { get; set; } = "[]";

        /// <summary>Whether the readiness estimate is worked out for this body.</summary>
        public bool ReadinessEnabled { get; set; } = true;
    }

    public static class ExamScoreScales
    {
        public const string Percent = "Percent";
        /// <summary>A published subject scale, read between its printed steps — IELTS, PTE.</summary>
        public const string Band = "Band";
        /// <summary>A published score-to-band chart, where the bands are uneven — reading, listening.</summary>
        public const string Scaled = "Scaled";
        public const string Grade = "Grade";

        /// <summary>Every scale, one spelling, here — validation and the app/web pickers ask for these.</summary>
        public static readonly string[] All = { Percent, Band, Scaled, Grade };
    }

    /// <summary>A letter grade and the lowest percentage that earns it, as a body's own
    /// <c>GradesJson</c> rows.</summary>
    public sealed class ExamGrade
    {
        public string Grade { get; set; } = string.Empty;
        public decimal MinPercent { get; set; }
    }

    /// <summary>
    /// A body's reporting profile as the admin page and the app see it. Reporting reads the body's
    /// <c>ExamProfile</c> row and falls back to the default where there is none.
    /// </summary>
    public sealed class ExamProfileModel
    {
        public long ExaminationBodyId { get; set; }
        public string ScoreScale { get; set; } = Domain.Models.DatabaseModels.ExamProfileModels.ExamScoreScales.Percent;
        public decimal ScaleMin { get; set; }
        public decimal ScaleMax { get; set; } = 100;
        public decimal ScaleStep { get; set; } = 1;
        public string ScaleLabel { get; set; } = string.Empty;
        public decimal? PassPercent { get; set; }
        public string PassLabel { get; set; } = "Pass";
        public List<string> Sections { get; set; } = new List<string>();
        public List<ExamGrade> Grades { get; set; } = new List<ExamGrade>();
        public bool ReadinessEnabled { get; set; } = true;
        /// <summary>True when the profile comes from the body's own row, false for the default.</summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// These are the same values as a new ExamProfile row, with IsCustom left false so a
        /// default can be told apart from a saved profile.
        /// </summary>
        public static ExamProfileModel Default(long examinationBodyId)
        {
            return new ExamProfileModel { ExaminationBodyId = examinationBodyId };
        }

        /// <summary>
        /// Broken or blank JSON in either column reads as an empty list, so Sections and Grades are
        /// never null here.
        /// </summary>
        public static ExamProfileModel From(ExamProfile p)
        {
            return new ExamProfileModel
            {
                ExaminationBodyId = p.ExaminationBodyId,
                ScoreScale = p.ScoreScale,
                ScaleMin = p.ScaleMin,
                ScaleMax = p.ScaleMax,
                ScaleStep = p.ScaleStep,
                ScaleLabel = p.ScaleLabel,
                PassPercent = p.PassPercent,
                PassLabel = p.PassLabel,
                Sections = Read<List<string>>(p.SectionsJson) ?? new List<string>(),
                Grades = Read<List<ExamGrade>>(p.GradesJson) ?? new List<ExamGrade>(),
                ReadinessEnabled = p.ReadinessEnabled,
                IsCustom = true,
            };
        }

        /// <summary>What a save refuses: a confused policy never becomes a row.</summary>
        public List<string> Validate()
        {
            List<string> problems = new List<string>();
            // Contains is an exact, case-sensitive match, so "percent" is refused.
            if (!ExamScoreScales.All.Contains(ScoreScale))
            {
                problems.Add("Score scale must be one of " + string.Join(", ", ExamScoreScales.All) + ".");
            }
            // The step need not divide the range evenly; it only has to fit inside it. 0 to 9 by
            // 0.5 passes, and 0 to 0.5 by 1 fails.
            if (ScaleMax <= ScaleMin || ScaleStep <= 0 || (ScaleMax - ScaleMin) < ScaleStep)
            {
                problems.Add("The scale needs a minimum below its maximum and a step that fits between them.");
            }
            // A null pass mark means there is no pass line, so this check is skipped.
            if (PassPercent.HasValue && (PassPercent < 0 || PassPercent > 100))
            {
                problems.Add("The pass mark is a percentage from 0 to 100.");
            }
            // Grades are only checked on the Grade scale. On other scales, whatever list is given
            // is still saved by ApplyTo.
            if (ScoreScale == ExamScoreScales.Grade)
            {
                if (Grades.Count < 2)
                {
                    problems.Add("A graded exam needs at least two grades.");
                }
                else if (Grades.Any(g => string.IsNullOrWhiteSpace(g.Grade) || g.MinPercent < 0 || g.MinPercent > 100)
                    || Grades.Zip(Grades.Skip(1)).Any(p => p.First.MinPercent <= p.Second.MinPercent)
                    || Grades[Grades.Count - 1].MinPercent != 0)
                {
                    problems.Add("Grades go from highest to lowest, each with a lower minimum percentage, ending at 0%.");
                }
            }
            // This applies on every scale: a blank name or a thirteenth section is refused.
            if (Sections.Any(string.IsNullOrWhiteSpace) || Sections.Count > 12)
            {
                problems.Add("Sections need names (12 at most).");
            }
            // An empty list means the model may be saved.
            return problems;
        }

        /// <summary>
        /// This overwrites every column of the given row and returns that same row. It does not
        /// call Validate, so an unchecked model is written as it stands.
        /// </summary>
        public ExamProfile ApplyTo(ExamProfile row)
        {
            row.ExaminationBodyId = ExaminationBodyId;
            row.ScoreScale = ScoreScale;
            row.ScaleMin = ScaleMin;
            row.ScaleMax = ScaleMax;
            row.ScaleStep = ScaleStep;
            row.ScaleLabel = (ScaleLabel ?? string.Empty).Trim();
            row.PassPercent = PassPercent;
            row.PassLabel = string.IsNullOrWhiteSpace(PassLabel) ? "Pass" : PassLabel.Trim();
            // Names are trimmed before they are stored, so a later read returns them without
            // surrounding spaces.
            row.SectionsJson = JsonSerializer.Serialize(Sections.Select(s => s.Trim()).ToList());
            row.GradesJson = JsonSerializer.Serialize(
                Grades.Select(g => new ExamGrade { Grade = g.Grade.Trim(), MinPercent = g.MinPercent }).ToList());
            row.ReadinessEnabled = ReadinessEnabled;
            return row;
        }

        /// <summary>
        /// Blank text becomes the JSON literal null and malformed text is caught, so both give
        /// default instead of throwing. From then swaps that default for an empty list.
        /// </summary>
        private static T? Read<T>(string? json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(string.IsNullOrWhiteSpace(json) ? "null" : json!);
            }
            catch (JsonException)
            {
                return default;
            }
        }
    }
}
