/*
 * Loads the signed-in user's finished papers from the results API and turns each into a display
 * row with a graded score, a date and a practice tag, newest first. Appearing and refreshing both
 * run the same load. Guests get an emptied list and no API call. The remaining commands open one
 * result, switch to the exam tab or show the sign-in modal.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>One finished paper in the results list, with its styled score.</summary>
public sealed record ResultListItem(
    long Id, long SessionId, string ExamName, string ScoreText, string DateText, string Description,
    bool IsPractice = false);

/// <summary>Previous results for the signed-in user.</summary>
public sealed partial class ResultsViewModel : ViewModelBase
{
    private readonly IExamineeResultCoreApiService _results;
    private readonly SessionService _session;
    private readonly INavigator _nav;
    private readonly ExamProfiles _profiles;

    public ObservableCollection<ResultListItem> Items { get; } = new();

    /// <summary>
    /// IsEmpty stays false for guests, so it turns true only after a successful signed-in load with
    /// no rows.
    /// </summary>
    [ObservableProperty] private bool isGuest;
    [ObservableProperty] private bool isEmpty;
    [ObservableProperty] private string summary = string.Empty;

    public ResultsViewModel(IExamineeResultCoreApiService results, SessionService session, INavigator nav, ExamProfiles profiles)
    {
        _profiles = profiles;
        _results = results;
        _session = session;
        _nav = nav;
    }

    public override Task OnAppearingAsync() => LoadAsync();

    [RelayCommand]
    private Task RefreshAsync() => LoadAsync();

    private async Task LoadAsync()
    {
        // The guest check runs before any API call, and it wipes rows and summary loaded while
        // signed in.
        IsGuest = !_session.IsSignedIn;
        if (IsGuest)
        {
            Items.Clear();
            Summary = string.Empty;
            IsEmpty = false;
            return;
        }

        await RunAsync(async () =>
        {
            var res = await _results.GetAll();
            // Any code other than "00", or a missing body, counts as a failure. The throw happens
            // inside the delegate given to RunAsync, together with the message passed after it.
            if (res?.ResponseCode != "00" || res.Response is null)
                throw new CatalogUnavailableException();

            // The list is cleared only after a good response, so a failed refresh keeps the
            // earlier rows.
            Items.Clear();
            foreach (var r in res.Response.OrderByDescending(i => i.DateCreated))
            {
                // The grade is decided by the body this paper was answered under.
                var apiScore = string.IsNullOrWhiteSpace(r.ScoreLabel) ? $"{r.Percentage}%" : r.ScoreLabel;
                // A non-blank ScoreLabel wins over the percentage. A blank label at 72 gives
                // "72%".
                var grade = ExamProfiles.Describe(await _profiles.ForAsync(r.ExaminationBodyId), r.Percentage, apiScore);
                // When the headline differs from the API text, both are shown, so headline
                // "Credit" at 65 gives "Credit · 65%".
                var scoreLabel = grade.Headline == apiScore ? apiScore : $"{grade.Headline} · {r.Percentage}%";

                var exam = string.IsNullOrWhiteSpace(r.ExaminationName) ? Loc.T("Paper") : r.ExaminationName;
                var date = r.DateCreated.ToString("d MMM yyyy");
                var subtitle = r.IsPractice
                    ? Loc.F("Practice · {0}", date)
                    : date;
                Items.Add(new ResultListItem(r.Id, r.SessionId, exam, scoreLabel, subtitle,
                    $"{exam}, {scoreLabel}, {subtitle}", r.IsPractice));
            }

            IsEmpty = Items.Count == 0;
            // The singular phrase is used only for exactly one item, and zero uses the plural.
            Summary = Items.Count == 1 ? Loc.T("1 paper finished") : Loc.F("{0} papers finished", Items.Count);
        }, Loc.T("We couldn't load your results. Pull down to try again."));
    }

    /// <summary>
    /// The result Id is passed, not the session Id.
    /// </summary>
    [RelayCommand]
    private Task OpenAsync(ResultListItem item) => _nav.GoToAsync("result", new Dictionary<string, object> { ["resultId"] = item.Id });

    /// <summary>Jump to the exam catalog to start a new practice.</summary>
    [RelayCommand]
    private Task FindPaperAsync() => _nav.GoToTabAsync("exams");

    /// <summary>
    /// This page's route goes along as returnRoute.
    /// </summary>
    [RelayCommand]
    private Task SignInAsync() => _nav.ShowModalAsync("signin", new Dictionary<string, object> { ["returnRoute"] = "results" });
}
