using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using System.Globalization;
using Loc = GalneZo.AppCore.Localization.Loc;

namespace GalneZo.AppCore.Services;

/// <summary>
/// Exam profiles loaded from the API and keyed by body.
/// Falls back to a plain percentage scale, so an exam works before it has one or
/// when the profiles endpoint is unreachable.
/// </summary>
public sealed class ExamProfiles
{
	private readonly IExamProfileCoreApiService _api;
	private Dictionary<long, ExamProfileModel> _byBody;

	public ExamProfiles(IExamProfileCoreApiService api)
	{
		_api = api;
	}

	public async Task<ExamProfileModel> ForAsync(long? examinationBodyId)
	{
		// A missing body id gets the default scale with id 0, and no profiles are fetched.
		if (examinationBodyId is not { } id) return ExamProfileModel.Default(0);
		if (_byBody is null)
		{
			try
			{
				var all = await _api.GetAll();
				// When the fetch fails or returns null, _byBody stays null, so the next call tries
				// again. Once a list has loaded it is never fetched again. If a body has several
				// profiles, the first one wins.
				if (all is not null) _byBody = all.GroupBy(p => p.ExaminationBodyId).ToDictionary(g => g.Key, g => g.First());
			}
			catch (Exception) { }
		}
		return _byBody is not null && _byBody.TryGetValue(id, out var profile) ? profile : ExamProfileModel.Default(id);
	}

	/// <summary>
	/// What to show for a finished score. <paramref name="apiHeadline"/> is the
	/// server's percentage label.
	/// </summary>
	public static ScoreView Describe(ExamProfileModel profile, int percentage, string apiHeadline)
	{
		switch (profile.ScoreScale)
		{
			case "Band":
			case "Scaled":
				// Bands and scaled marks reuse the server's readout as-is.
				return new ScoreView(apiHeadline, null, null);
			case "Grade":
				// GradeFor takes the first grade whose MinPercent the score reaches, so Grades
				// must be listed highest first. A score below every grade falls through to the
				// percentage readout.
				var letter = GradeFor(profile, percentage);
				if (letter is not null)
				{
					var passed = Passed(profile, percentage);
					return new ScoreView(letter, Join($"{percentage}%", PassText(profile, passed)), passed);
				}
				break;
		}
		var didPass = Passed(profile, percentage);
		return new ScoreView(apiHeadline, PassText(profile, didPass), didPass);
	}

	/// <summary>A score the learner predicted themselves, on the right scale.</summary>
	public static ScoreView Predicted(ExamProfileModel profile, int stored)
	{
		// `stored` is 0..100 in the API's own scale; convert to this exam's marks.
		switch (profile.ScoreScale)
		{
			case "Band":
				// Stored 0..100 maps to bands by dividing by ten. With a step of 0.5, a stored 67
				// gives 6.7, which snaps to 6.5.
				var band = Snap(profile, (decimal)stored / 10);
				return new ScoreView($"{profile.ScaleLabel} {band.ToString("0.0", CultureInfo.InvariantCulture)}".Trim());
			case "Scaled":
				// Linear map onto the exam's range. With min 100, max 200 and a stored 45, this
				// gives 100 + 0.45 × 100 = 145, shown as "145/200".
				var mark = Snap(profile, profile.ScaleMin + ((decimal)stored / 100) * (profile.ScaleMax - profile.ScaleMin));
				return new ScoreView($"{Num(mark)}/{Num(profile.ScaleMax)}");
			default:
				return Describe(profile, stored, $"{stored}%");
		}
	}

	/// <summary>
	/// The picker's options for this profile, highest first — band steps, scaled
	/// marks in steps of five from the scale's own maximum, or letter grades.
	/// </summary>
	public static IReadOnlyList<ScoreOption> Options(ExamProfileModel profile)
	{
		var options = new List<ScoreOption>();
		switch (profile.ScoreScale)
		{
			case "Band":
				// A missing step falls back to 0.5 so the loop always moves down. Each value is
				// the band times ten, so 7.5 becomes 75, the inverse of Predicted's divide by ten.
				for (var band = profile.ScaleMax; band >= Math.Max(profile.ScaleMin, 1); band -= profile.ScaleStep > 0 ? profile.ScaleStep : 0.5m)
					options.Add(new ScoreOption(
						$"{profile.ScaleLabel} {band.ToString("0.0", CultureInfo.InvariantCulture)}".Trim(),
						(int)Math.Round(band * 10)));
				break;

			case "Scaled":
				// An empty or inverted range would divide by zero below, so it uses the percentage
				// list instead.
				if (profile.ScaleMax <= profile.ScaleMin) goto default;
				// Steps of five ending on the scale maximum.
				for (var mark = profile.ScaleMax; mark >= profile.ScaleMin; mark -= 5m)
					options.Add(new ScoreOption(
						$"{Num(mark)}/{Num(profile.ScaleMax)}",
						(int)Math.Round((mark - profile.ScaleMin) / (profile.ScaleMax - profile.ScaleMin) * 100)));
				break;

			case "Grade" when profile.Grades.Count > 0:
				// A grade's value is its MinPercent, rounded. The threshold is only shown in the
				// label when it is above zero.
				foreach (var g in profile.Grades)
					options.Add(new ScoreOption(g.MinPercent > 0 ? $"{g.Grade} ({Pct(g.MinPercent)}+)" : g.Grade, (int)Math.Round(g.MinPercent)));
				break;

			default:
				// Fallback list of 100 down to 30 in fives, fifteen options.
				for (var i = 100; i >= 30; i -= 5)
					options.Add(new ScoreOption($"{i}%", i));
				break;
		}
		return options;
	}

	private static decimal Snap(ExamProfileModel profile, decimal value)
	{
		var step = profile.ScaleStep > 0 ? profile.ScaleStep : 1m;
		// AwayFromZero sends halves up. With a step of 0.5, 6.75 becomes 13.5 steps, then 14,
		// giving 7.0. The result is then clamped into the scale's range.
		var snapped = Math.Round(value / step, MidpointRounding.AwayFromZero) * step;
		return Math.Clamp(snapped, profile.ScaleMin, profile.ScaleMax);
	}

	public static string GradeFor(ExamProfileModel profile, int percentage)
		=> profile.Grades.FirstOrDefault(g => percentage >= g.MinPercent)?.Grade;

	/// <summary>One line for the exam's intro screen.</summary>
	public static string ScaleSummary(ExamProfileModel profile)
	{
		var pass = profile.PassPercent.HasValue ? Pct(profile.PassPercent.Value) : null;
		switch (profile.ScoreScale)
		{
			case "Grade" when profile.Grades.Count > 1:
				// Assumes Grades[0] is the top grade and Grades[^1] the lowest. With a single
				// grade this falls to default.
				return Loc.F("Graded {0}–{1}", profile.Grades[0].Grade, profile.Grades[^1].Grade) +
				       (pass is not null ? Loc.F(" · {0} from {1} ({2})", profile.PassLabel.ToLowerInvariant(), GradeAt(profile, profile.PassPercent.Value), pass) : string.Empty);
			case "Band":
				return Loc.F("Scored in {0} {1}–{2}", Plural(profile.ScaleLabel, "band"), Num(profile.ScaleMin), Num(profile.ScaleMax));
			case "Scaled":
				return Loc.F("Scored {0}–{1}", Num(profile.ScaleMin), Num(profile.ScaleMax));
			default:
				// Null when there is no pass mark, meaning there is no line to show.
				return pass is not null ? Loc.F("{0} mark {1}", profile.PassLabel, pass) : null;
		}
	}

	private static bool? Passed(ExamProfileModel profile, int percentage)
		=> profile.PassPercent is { } pass ? percentage >= pass : null;

	/// <summary>
	/// PassPercent.Value is only read when passed is non-null, and Passed only returns non-null
	/// when PassPercent has a value.
	/// </summary>
	private static string PassText(ExamProfileModel profile, bool? passed)
		=> passed is null ? null : passed.Value
			? profile.PassLabel
			: Loc.F("{0} needs {1}", profile.PassLabel, Pct(profile.PassPercent.Value));

	private static string GradeAt(ExamProfileModel profile, decimal percent)
		=> profile.Grades.FirstOrDefault(g => percent >= g.MinPercent)?.Grade;

	private static string Join(params string[] parts)
		=> string.Join(" · ", parts.Where(p => !string.IsNullOrEmpty(p)));

	private static string Pct(decimal value) => $"{Num(value)}%";

	/// <summary>
	/// Whole numbers print without decimals, so 7 gives "7" and 6.5 gives "6.5". At most one
	/// decimal is shown.
	/// </summary>
	private static string Num(decimal value)
		=> value.ToString(value % 1 == 0 ? "0" : "0.#", CultureInfo.InvariantCulture);

	private static string Plural(string label, string fallback)
		=> string.IsNullOrWhiteSpace(label) ? $"{fallback}s" : $"{label.ToLowerInvariant()}s";
}
