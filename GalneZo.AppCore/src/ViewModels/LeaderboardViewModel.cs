/*
 * Drives a weekly leaderboard screen for one exam body. The body id comes from navigation
 * parameters or, failing those, the exam the participant is preparing for. Each appearance fetches
 * the board from the core API, and Show copies it into bindable properties and row views. Server
 * replies land in Show both on load and after the join toggle. OnJoinedChanged sends a user's
 * toggle to the server and redraws from the reply, while the _showing flag stops Show's own
 * assignment from sending another call.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

public sealed partial class LeaderboardViewModel : ViewModelBase
{
    private readonly ILeaderboardCoreApiService _api;
    private readonly ExamCatalog _catalog;
    private readonly INavigator _nav;
    /// <summary>
    /// Zero means no exam has been picked yet, which triggers the fallback lookup on appearing.
    /// </summary>
    private long _bodyId;
    // True while Show bulk-populates from the server reply, so the Joined
    // handler doesn't bounce that value straight back.
    private bool _showing;

    /// <summary>
    /// Cleared and refilled on every Show, so rows never pile up across reloads.
    /// </summary>
    public ObservableCollection<LeaderboardRowView> Rows { get; } = [];

    [ObservableProperty] private string examName = string.Empty;
    [ObservableProperty] private bool isLoaded;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(NoExam))]
    private bool hasExam = true;
    [ObservableProperty] private string myText = string.Empty;
    [ObservableProperty] private bool joined;
    [ObservableProperty] private bool hasRows;
    [ObservableProperty] private bool isEmpty;

    public bool NoExam => !HasExam;

    public LeaderboardViewModel(
        ILeaderboardCoreApiService api, ExamCatalog catalog, INavigator nav)
    { _api = api; _catalog = catalog; _nav = nav; }

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        // A key that is missing or has the wrong type leaves the previous value in place.
        if (parameters.TryGetValue("examBodyId", out var o) && o is long id) _bodyId = id;
        if (parameters.TryGetValue("examBodyName", out var n) && n is string name) ExamName = name;
    }

    public override Task OnAppearingAsync() => RunAsync(async () =>
    {
        // Reached bare (no exam picked), fall back to the exam the
        // participant is preparing for.
        if (_bodyId == 0)
        {
            var mine = await _catalog.GetLocalPreparingForAsync();
            // If the preparing-for id matches no body, this yields null and the screen shows the
            // no-exam state.
            var body = (await _catalog.GetBodiesAsync(false)).FirstOrDefault(b => b.Id == mine);
            if (body is null)
            {
                HasExam = false;
                IsLoaded = true;
                return;
            }
            _bodyId = body.Id;
            ExamName = body.Name;
        }
        // An exam chosen since an earlier appearance that had none brings the board back.
        HasExam = true;
        Show(Required(await _api.Get(_bodyId)));
    }, Loc.T("We couldn't load the leaderboard. Check your connection and try again."));

    /// <summary>
    /// Any reply without code "00" or without a board becomes an exception rather than a partial
    /// display.
    /// </summary>
    private static LeaderboardModel Required(BaseResponseDto<LeaderboardModel>? response) =>
        response?.ResponseCode == "00" && response.Response is { } board
            ? board : throw new InvalidOperationException();

    internal void Show(LeaderboardModel board)
    {
        _showing = true;
        try
        {
            Joined = board.Joined;
            MyText = board.MyPlace is { } place
                ? Loc.F("You: {0} · {1} of {2}", Points(board.MyPoints), Ordinal(place), board.People)
                : Loc.T("No points yet this week - finish today's drill to get on the board");
            Rows.Clear();
            foreach (var row in board.Rows)
                Rows.Add(new LeaderboardRowView(Ordinal(row.Place), row.Name, Points(row.Points), row.IsMe));
            // HasRows and IsEmpty are kept as opposites so the view can bind each directly.
            HasRows = Rows.Count > 0;
            IsEmpty = !HasRows;
            IsLoaded = true;
        }
        finally { _showing = false; }
    }

    // Pluralising fragments deliberately: "{0} point{0:?s}" reads as code,
    // and "points" misbehaves on any translation that has a singular form.
    internal static string Points(int points) => points == 1
        ? Loc.T("1 point")
        : Loc.F("{0} points", points);

    /// <summary>
    /// Teens by hundreds take "th" before the last-digit rule: 11 gives 11th, 112 gives 112th, 22
    /// gives 22nd, 101 gives 101st.
    /// </summary>
    internal static string Ordinal(int n) => n + (n % 100 is 11 or 12 or 13 ? "th"
        : (n % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" });

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();

    // One tap from the empty card to picking an exam.
    [RelayCommand]
    private Task ChooseExamAsync() => _nav.GoToTabAsync("exams");

    partial void OnJoinedChanged(bool value)
    {
        // Skips values set by Show and toggles made before any exam id is known.
        if (_showing || _bodyId <= 0) return;
        RunAsync(async () => Show(Required(await _api.SetJoined(_bodyId, value))),
            Loc.T("We couldn't change that. Try again."));
    }
}
