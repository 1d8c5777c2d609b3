/*
 * Loads one competition by id from the full competition list, turns it into display text via
 * CompetitionRules and SimpleHtml, and lets a signed-in user register for it. ApplyParameters must
 * run before OnAppearingAsync so the load has an id to match. Loading and joining both go through
 * RunAsync with a localized failure message. Joining sends users without a numeric user id to
 * sign-in, asks for confirmation, registers, and then reloads so the join state comes from the
 * server. RankRow formats one ranking line, including ordinal text for screen readers.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.CompetionModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>Competition detail: join, and ranking preview.</summary>
public sealed partial class CompetitionViewModel : ViewModelBase
{
    private readonly ICompetitionApiService _competitions;
    private readonly SessionService _session;
    private readonly INavigator _nav;
    private readonly IDialogService _dialogs;
    private readonly TimeProvider _time;
    /// <summary>
    /// Set only by ApplyParameters; a missing or non-int parameter keeps the previous value, which
    /// is 0 at first.
    /// </summary>
    private int _id;

    public CompetitionViewModel(ICompetitionApiService competitions, SessionService session,
        INavigator nav, IDialogService dialogs, TimeProvider time)
    {
        _competitions = competitions;
        _session = session;
        _nav = nav;
        _dialogs = dialogs;
        _time = time;
    }

    [ObservableProperty] public partial string Name { get; set; } = string.Empty;
    [ObservableProperty] public partial string DatesText { get; set; } = string.Empty;
    [ObservableProperty] public partial string StageText { get; set; } = string.Empty;
    [ObservableProperty] public partial string DescriptionHtml { get; set; } = string.Empty;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasRules))]
    public partial string RulesHtml { get; set; } = string.Empty;
    public bool HasRules => RulesHtml.Length > 0;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasPassingText))]
    public partial string PassingText { get; set; } = string.Empty;
    public bool HasPassingText => PassingText.Length > 0;
    [ObservableProperty] public partial bool IsRegistered { get; set; }
    [ObservableProperty] public partial bool CanJoin { get; set; }

    public override void ApplyParameters(IReadOnlyDictionary<string, object?> parameters)
    {
        // The value must be a boxed int, so a long or string id is ignored without error.
        if (parameters.TryGetValue("competitionId", out var v) && v is int i) _id = i;
    }

    public override Task OnAppearingAsync() => LoadAsync();

    [RelayCommand] private Task LoadAsync() => RunAsync(LoadCoreAsync, Loc.T("We couldn't load this competition. Check your connection and try again."));

    private async Task LoadCoreAsync()
    {
        // Fetches every competition and picks this one on the client by id.
        var response = await _competitions.GetCompetitionAll();
        var item = response?.Response?.FirstOrDefault(x => x.Id == _id);
        // A response code other than "00" or no matching id throws before any property is set, so
        // values from an earlier load stay shown.
        if (response?.ResponseCode != "00" || item is null) throw new InvalidOperationException(Loc.T("Competition unavailable"));

        // The injected TimeProvider supplies local time, which CompetitionRules combines with the
        // item to derive the stage text and the registered and joinable flags.
        var now = _time.GetLocalNow().DateTime;
        var spec = CompetitionRules.Item(item, now);
        Name = spec.Name;
        DatesText = spec.DatesText;
        StageText = spec.StageText;
        DescriptionHtml = SimpleHtml.Clean(item.Description);
        RulesHtml = SimpleHtml.Clean(item.TermsAndCondition);
        // PassingPoint 40 gives "Papers count when you score at least 40%."; null, 0 or negative
        // leaves the text empty, so HasPassingText is false.
        PassingText = item.PassingPoint is > 0 ? Loc.F("Papers count when you score at least {0}%.", item.PassingPoint.Value) : string.Empty;
        IsRegistered = spec.IsRegistered;
        CanJoin = spec.CanJoin;
    }

    [RelayCommand]
    private Task JoinAsync() => RunAsync(async () =>
    {
        // The stored user id must parse as a long; a value such as "abc" opens sign-in instead of
        // registering.
        if (_session.User is null || !long.TryParse(_session.User.UserId, out var userId))
        {
            await _nav.ShowModalAsync("signin", null);
            return;
        }
        var confirm = await _dialogs.ConfirmAsync(Loc.F("Join {0}?", Name), Loc.T("By joining you accept this competition's rules. Your username and points appear in its ranking."),
            "Join", "Cancel");
        if (!confirm) return;
        var result = await _competitions.RegisterForACompetition(new RegisterForACompetitionRequestModel
        {
            UserId = userId,
            CompetitionId = _id
        });
        // On failure the alert is shown and the method returns without reloading, so the join
        // state is left as it was.
        if (result?.ResponseCode != "00")
        {
            await _dialogs.AlertAsync(Loc.T("Couldn't join"), Loc.T("We couldn't sign you up just now. Please try again."), "OK");
            return;
        }
        await _dialogs.ToastAsync(Loc.F("You're in {0}", Name));
        // Called directly inside the same RunAsync, so a failed reload reports the sign-up message
        // rather than the load message.
        await LoadCoreAsync();
    }, Loc.T("We couldn't sign you up just now. Please try again."));

    /// <summary>
    /// Uses the same "competitionId" key and int type that ApplyParameters reads.
    /// </summary>
    [RelayCommand] private Task OpenRankingAsync() => _nav.GoToAsync("ranking", new Dictionary<string, object?> { ["competitionId"] = _id });
    [RelayCommand] private Task BackAsync() => _nav.GoBackAsync();
}

/// <summary>One ranked line: position, username, points.</summary>
public sealed record RankRow(int Position, string UserName, string PointsText, bool IsYou)
{
    public string PositionText => Position.ToString(System.Globalization.CultureInfo.InvariantCulture);
    /// <summary>
    /// Position 2, user "player1", IsYou true and PointsText "120 pts" give "2nd, player1 (you),
    /// 120 pts".
    /// </summary>
    public string AccessibleText => $"{Ordinal(Position)}, {UserName}{(IsYou ? " " + Loc.T("(you)") : string.Empty)}, {PointsText}";

    internal static string Ordinal(int n)
    {
        // The teens are checked first: 11 gives "11th" and 112 gives "112th", while 21 gives
        // "21st" and 103 gives "103rd".
        var suffix = (n % 100) is 11 or 12 or 13 ? "th"
            : (n % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" };
        return n + suffix;
    }
}
