using GalneZo.AppCore.Abstractions;

namespace GalneZo.AppCore.Services;

/// <summary>
/// Turns the app's deep-link URLs into shell navigation. The shell reports every deep link
/// through <see cref="OpenAsync"/>. Links that arrive before <see cref="ReadyAsync"/> are held
/// until then.
///
/// Paths resolve through the shared <see cref="DeepLinks"/> table. Every link lands on a tab
/// root first. Account-scoped pages open through the shared sign-in sheet when the visitor is
/// signed out, with the link's route as the return target. A link to an exam body that cannot
/// be found leaves the exams tab open with nothing else.
/// </summary>
public sealed class DeepLinkRouter
{
	/// <summary>
	/// A route parameter flag added to the return parameters handed to the shared sign-in
	/// sheet, when the page that follows needs an account the visitor does not have.
	/// </summary>
	public const string SignInOpenKey = "open";

	private readonly INavigator _nav;
	private readonly SessionService _session;
	private readonly ExamCatalog _catalog;
	private Uri? _pending;
	private bool _ready;

	public DeepLinkRouter(INavigator nav, SessionService session, ExamCatalog catalog)
	{
		_nav = nav;
		_session = session;
		_catalog = catalog;
	}

	/// <summary>Whether a link is held, waiting for the app to come up.</summary>
	public bool HasPending => _pending is not null;

	/// <summary>
	/// Links that arrive before ReadyAsync are parked rather than routed, because the shell may not
	/// be able to navigate yet.
	/// </summary>
	public async Task OpenAsync(Uri uri)
	{
		if (!_ready)
		{
			_pending = uri; // only the most recent link is kept
			return;
		}
		await RouteAsync(uri);
	}

	public async Task ReadyAsync()
	{
		// The flag is set before the held link is routed, so a link arriving meanwhile is routed
		// directly instead of replacing a held one.
		_ready = true;
		var pending = _pending;
		if (pending is not null)
		{
			// The held link is cleared before the await, so a second ReadyAsync call cannot route
			// it again.
			_pending = null;
			await RouteAsync(pending);
		}
	}

	private async Task RouteAsync(Uri uri)
	{
		var link = DeepLinks.Parse(uri);
		// A URL the table does not recognise is dropped without any navigation.
		if (link is null)
		{
			return;
		}

		switch (link.Target)
		{
			case LinkTarget.Home:
				await _nav.GoToTabAsync("home");
				break;
			case LinkTarget.Exams:
				await _nav.GoToTabAsync("exams");
				break;
			case LinkTarget.Results:
				await _nav.GoToTabAsync("results");
				break;
			case LinkTarget.Me:
				await _nav.GoToTabAsync("me");
				break;
			case LinkTarget.ExamBody or LinkTarget.Paper:
				await OpenExamAsync(link);
				break;
			case LinkTarget.Result:
				// These targets require the parser to supply an Id; a null Id throws here.
				await OpenOnTabAsync("results", route: "result", key: "resultId", value: link.Id!.Value, needsAccount: true);
				break;
			case LinkTarget.Plans:
				await OpenOnTabAsync("me", route: "plans");
				break;
			case LinkTarget.Community:
				await OpenOnTabAsync("me", route: "community");
				break;
			case LinkTarget.Post:
				await OpenOnTabAsync("me", route: "post", key: "postId", value: link.Id!.Value);
				break;
			case LinkTarget.Competitions:
				await OpenOnTabAsync("me", route: "competitions");
				break;
			case LinkTarget.Competition:
				// Competition routes take an int key, so the long Id is narrowed here, unlike
				// result and post ids.
				await OpenOnTabAsync("me", route: "competition", key: "competitionId", value: (int)link.Id!.Value);
				break;
			case LinkTarget.Ranking:
				await OpenOnTabAsync("me", route: "ranking", key: "competitionId", value: (int)link.Id!.Value);
				break;
		}
	}

	/// <summary>
	/// Land on the tab, then open <paramref name="route"/>. For a route that needs an
	/// account, open the shared sign-in sheet instead when the visitor has none, handing it
	/// the route back.
	/// </summary>
	private async Task OpenOnTabAsync(string tab, string route, string? key = null, object? value = null, bool needsAccount = false)
	{
		var parameters = new Dictionary<string, object?>();
		// A key is added only when both the key and the value are given.
		if (key is not null && value is not null)
		{
			parameters[key] = value;
		}

		// The tab opens first, so the page or the sign-in sheet sits on that tab.
		await _nav.GoToTabAsync(tab);
		if (needsAccount && !_session.IsSignedIn)
		{
			// The flag travels only inside returnParameters; the early return keeps the page
			// itself from opening.
			parameters[SignInOpenKey] = true;
			await _nav.ShowModalAsync("signin", new Dictionary<string, object?>
			{
				["returnRoute"] = route,
				["returnParameters"] = parameters,
			});
			return;
		}

		await _nav.GoToAsync(route, parameters);
	}

	private async Task OpenExamAsync(DeepLink link)
	{
		// Direct paper link: there is no body to resolve, so hand the player the paper route.
		if (link.Id is null && link.ExamSlug is null && link.PaperId is { } directPaperId)
		{
			// This path never touches the catalog, so a paper link still opens when the exam list
			// cannot load.
			await _nav.GoToTabAsync("exams");
			await _nav.GoToAsync("paper", new Dictionary<string, object?> { ["examinationId"] = directPaperId });
			return;
		}

		await _nav.GoToTabAsync("exams");

		IReadOnlyList<ExamBodyItem> bodies;
		try
		{
			bodies = await _catalog.GetBodiesAsync();
		}
		catch (CatalogUnavailableException)
		{
			return; // the tab is open; nothing to drill into without the list
		}

		// Aliases map a slug to its canonical form; an unknown slug is matched as given.
		var slug = link.ExamSlug is null
			? null
			: DeepLinks.SlugAliases.GetValueOrDefault(link.ExamSlug, link.ExamSlug);
		// An Id match wins over a slug. A full-name slug is tried before the short-label slug.
		ExamBodyItem? body = link.Id is { } id
			? bodies.FirstOrDefault(b => b.Id == id)
			: bodies.FirstOrDefault(b => string.Equals(DeepLinks.SlugOf(b.Name), slug, StringComparison.OrdinalIgnoreCase))
				?? bodies.FirstOrDefault(b => string.Equals(DeepLinks.SlugOf(b.Short), slug, StringComparison.OrdinalIgnoreCase));
		if (body is null)
		{
			return; // the tab is open with its own contents; nothing more to land on
		}

		await _nav.GoToAsync("exam-body", new Dictionary<string, object?>
		{
			["examBodyId"] = body.Id,
			["examBodyName"] = body.Name,
		});
		// The paper is pushed after the body page, so going back lands on the body.
		if (link.PaperId is { } paperId)
		{
			// The link also named a paper; open it on top of the body page.
			await _nav.GoToAsync("paper", new Dictionary<string, object?> { ["examinationId"] = paperId });
		}
	}
}
