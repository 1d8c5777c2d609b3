using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.MauiServices;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.OnboardingServiceModels;

namespace GalneZo.AppCore.Services;

/// <summary>An examination body as the app shows it.</summary>
public sealed record ExamBodyItem(long Id, string Name, string Description, string ImageUrl, int PaperCount, string Category)
{
	/// <summary>Bodies shown with the "all standard tests free" badge — JAMB and NCEE.</summary>
	private static readonly HashSet<string> FreeBodies = new(StringComparer.OrdinalIgnoreCase) { "JAMB", "NCEE" };

	/// <summary>
	/// A compact label for onboarding chips and the exam list. A single short word is kept
	/// whole (TOEIC). Otherwise the label is made from the initials of the name's significant
	/// words ("General Certificate of Education" → "GCE").
	/// </summary>
	public string Short => ShortName(Name);

	/// <summary>The localized category label.</summary>
	public string CategoryText => Localization.Loc.T(Category);

	/// <summary>Whether every test of the body is free, not just the trial ones.</summary>
	public bool IsAllFree => FreeBodies.Contains(Name.Trim());

	internal static string ShortName(string name)
	{
		var trimmed = name.Trim();
		// A single word of up to five characters is kept and upper-cased: "Waec" becomes "WAEC".
		// An empty name also returns here, as "".
		if (trimmed.Length <= 5 && !trimmed.Contains(' '))
		{
			return trimmed.ToUpperInvariant();
		}
		// Only spaces split words. Words starting with punctuation and small words are skipped,
		// and at most five initials are taken.
		var letters = new string(trimmed.Split(' ', StringSplitOptions.RemoveEmptyEntries)
			.Where(w => char.IsLetterOrDigit(w[0]) && !SmallWords.Contains(w))
			.Select(w => char.ToUpperInvariant(w[0]))
			.Take(5)
			.ToArray());
		// When every word is skipped, the label falls back to the first four characters,
		// upper-cased.
		return letters.Length > 0 ? letters : trimmed[..Math.Min(4, trimmed.Length)].ToUpperInvariant();
	}

	private static readonly HashSet<string> SmallWords = new(StringComparer.OrdinalIgnoreCase) { "and", "of", "&", "the", "for" };
}

/// <summary>Why the exam-body taxonomy could not be loaded.</summary>
public sealed class CatalogUnavailableException : Exception
{
	public CatalogUnavailableException()
		: base(Localization.Loc.T("The exam list could not be loaded."))
	{
	}
}

/// <summary>
/// The examination-body taxonomy and the visitor's preparing-for setting.
/// Signed-out visitors keep the choice on the device; signed in, it is the
/// account's value.
/// </summary>
public sealed class ExamCatalog
{
	/// <summary>
	/// Renaming this key drops every choice already stored on devices.
	/// </summary>
	private const string PreparingForKey = "preparingFor.examBodyId";

	private readonly IExaminationBodyCoreApiService _bodies;
	private readonly IOnboardingCoreApiService _onboarding;
	private readonly IMauiSettingsService _settings;
	private IReadOnlyList<ExamBodyItem>? _cache;

	public ExamCatalog(
		IExaminationBodyCoreApiService bodies,
		IOnboardingCoreApiService onboarding,
		IMauiSettingsService settings)
	{
		_bodies = bodies;
		_onboarding = onboarding;
		_settings = settings;
	}

	/// <summary>The onboarding pick-list, in its lead order rather than the API's.</summary>
	public static readonly string[] FeaturedNames = { "IELTS", "MUET", "SPM", "JAMB", "Waec", "NECO", "ACCA", "TOEFL" };

	public async Task<IReadOnlyList<ExamBodyItem>> GetFeaturedAsync()
	{
		var bodies = await GetBodiesAsync();
		// The order follows FeaturedNames. Names the API lacks are left out rather than returned
		// as null.
		return FeaturedNames
			.Select(n => bodies.FirstOrDefault(b => string.Equals(b.Name, n, StringComparison.OrdinalIgnoreCase)))
			.OfType<ExamBodyItem>()
			.ToList();
	}

	public async Task<IReadOnlyList<ExamBodyItem>> GetBodiesAsync(bool refresh = false)
	{
		if (_cache is not null && !refresh)
		{
			return _cache;
		}

		var result = await _bodies.GetAll();
		// A null result fails this check too. A failed refresh keeps serving the old list; the
		// call throws only if nothing was ever loaded.
		if (result?.ResponseCode != "00" || result.Response?.ExaminationBodies is null)
		{
			return _cache ?? throw new CatalogUnavailableException();
		}

		// Bodies with blank names are dropped, and the list is sorted case-insensitively by name.
		// The category comes from the untrimmed name.
		_cache = result.Response.ExaminationBodies
			.Where(b => !string.IsNullOrWhiteSpace(b.Name))
			.Select(b => new ExamBodyItem(
				b.Id,
				b.Name.Trim(),
				b.Description ?? string.Empty,
				b.ImageUrl ?? string.Empty,
				b.NumberOfExaminations,
				ExamCategories.For(b.Name)))
			.OrderBy(b => b.Name, StringComparer.OrdinalIgnoreCase)
			.ToList();
		return _cache;
	}

	public async Task<long?> GetLocalPreparingForAsync()
	{
		var v = await _settings.Get<long>(PreparingForKey, 0);
		// A missing key reads back as 0, and any non-positive value means no choice.
		return v > 0 ? v : null;
	}

	/// <summary>
	/// Passing null removes the stored choice instead of saving 0.
	/// </summary>
	public Task SetLocalPreparingForAsync(long? examBodyId)
		=> examBodyId is { } id ? _settings.Save(PreparingForKey, id) : DeleteLocal();

	private Task DeleteLocal()
	{
		_settings.Delete(PreparingForKey);
		return Task.CompletedTask;
	}

	/// <summary>Choose an exam body; the server only accepts onboarded accounts.</summary>
	public async Task<bool> ChoosePreparingForAsync(long? examBodyId, bool signedIn)
	{
		// The local value is saved first and is kept even when the server call below fails.
		await SetLocalPreparingForAsync(examBodyId);
		if (!signedIn)
		{
			return true;
		}
		try
		{
			// Success only counts when the server echoes back the same id; a null reply gives
			// false.
			return await _onboarding.SetPreparingFor(examBodyId) is { } saved
				&& saved.ExaminationBodyId == examBodyId;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Reconcile local and server. The server wins when it has a record; otherwise a local
	/// selection is pushed up once.
	/// </summary>
	public async Task<long?> SyncPreparingForAsync()
	{
		try
		{
			var remote = await _onboarding.GetPreparingFor();
			if (remote?.ExaminationBodyId is { } id)
			{
				// A server record overwrites whatever the device holds.
				await SetLocalPreparingForAsync(id);
				return id;
			}

			var local = await GetLocalPreparingForAsync();
			if (local is not null)
			{
				// The push result is not checked; the local value is returned either way.
				await _onboarding.SetPreparingFor(local);
			}
			return local;
		}
		catch (Exception)
		{
			// Any failure, including the push, falls back to the device's value.
			return await GetLocalPreparingForAsync();
		}
	}
}

/// <summary>
/// One score band: <see cref="Label"/> is what is shown, <see cref="Stored"/> is what travels
/// to the service.
/// </summary>
public sealed record ScoreOption(string Label, int Stored);

/// <summary>
/// How a stored score reads back: the <see cref="Headline"/> value, an optional
/// <see cref="Detail"/> line, and whether the score passed, when known.
/// </summary>
public sealed record ScoreView(string Headline, string? Detail = null, bool? Passed = null)
{
	/// <summary>Whether the card has a wording line of its own to show.</summary>
	public bool HasDetail => !string.IsNullOrEmpty(Detail);
}
