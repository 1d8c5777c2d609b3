/*
 * Loads one examinee result after navigation hands in a result id or a session id, fills the
 * score, section and question lists from the parsed result content, and then asks the
 * recommendation service for a next paper. The recommendation is requested only if that load
 * succeeded. ApplyParameters has to run before OnAppearingAsync, because the ids it stores drive
 * both lookups. Bindable flags such as HasSections, HasNextStep and CanShare are kept in step with
 * the text they guard. The commands go to the paper page, the exams tab or back, or hand a card to
 * the share service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Results;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Helper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GalneZo.Domain.Models.DatabaseModels.RecommendationModels;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Shows a finished paper, its score, the reviewed questions and a suggested next paper.
/// </summary>
public sealed partial class ResultViewModel : ViewModelBase
{
    private readonly IExamineeResultCoreApiService _results;
    private readonly INavigator _nav;
    private readonly ExamProfiles _profiles;
    /// <summary>
    /// Zero means not yet known. Loading may fill it in from _sessionId, and LoadNextPaperAsync
    /// skips any value of zero or below.
    /// </summary>
    private long _resultId;
    private long _sessionId;
    private readonly IShareService? _share;
    private readonly FeatureFlags? _features;

    private readonly IRecommendationCoreApiService? _recommend;
    /// <summary>
    /// Holds the last recommendation. Both open commands read their ids from it, so it stays null
    /// until LoadNextPaperAsync succeeds.
    /// </summary>
    private NextPaperModel? _next;

    /// <summary>
    /// Sharing is offered once the result has loaded, a share service is present and
    /// the share cards feature is on.
    /// </summary>
    public bool CanShare => IsLoaded && _share != null && (_features?.IsOn("share-cards") ?? true);

    public ObservableCollection<SectionScore> Sections { get; } = new();
    public ObservableCollection<ReviewedQuestion> Questions { get; } = new();

    [ObservableProperty] private string examName = string.Empty;
    [ObservableProperty] private string dateText = string.Empty;
    [ObservableProperty] private string headline = string.Empty;
    /// <summary>
    /// A change here also raises HasScoreDetail, so bindings on the derived flag update too.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasScoreDetail))] private string scoreDetail = string.Empty;
    [ObservableProperty] private bool? passed;

    public bool HasScoreDetail => ScoreDetail.Length > 0;
    [ObservableProperty] private bool hasSections;
    [ObservableProperty] private bool hasQuestions;
    [ObservableProperty] private string correctText = string.Empty;
    [ObservableProperty] private string subText = string.Empty;
    [ObservableProperty] private bool hasCorrectText;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNextStepText))] private string nextStepText = string.Empty;
    public bool HasNextStepText => NextStepText.Length > 0;
    [ObservableProperty] private bool hasNextStep;
    [ObservableProperty] private string notesText = string.Empty;
    [ObservableProperty] private bool hasNotes;
    [ObservableProperty] private bool isLoaded;

    /// <summary>The recommended next paper card. Empty while loading or when there is
    /// no next paper yet.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasNoNextPaper))] private bool hasNextPaper;
    /// <summary>True when there is no next paper card to show.</summary>
    public bool HasNoNextPaper => !HasNextPaper;
    [ObservableProperty] private string nextPaperName = string.Empty;
    [ObservableProperty] private string nextPaperDetail = string.Empty;
    [ObservableProperty] private bool hasUpgradePaper;
    [ObservableProperty] private string upgradePaperButton = string.Empty;

    public string NextPaperButton => Loc.T("Open paper");
    public string NextPaperTitle => Loc.T("Your next paper");

    public ResultViewModel(IExamineeResultCoreApiService results, INavigator nav, ExamProfiles profiles,
        IShareService? share = null, FeatureFlags? features = null, IRecommendationCoreApiService? recommend = null)
    {
        _recommend = recommend;
        _features = features;
        _share = share;
        _profiles = profiles;
        _results = results;
        _nav = nav;
    }

    /// <summary>
    /// CanShare is computed rather than stored, so its change is raised by hand whenever IsLoaded
    /// flips.
    /// </summary>
    partial void OnIsLoadedChanged(bool value) => OnPropertyChanged(nameof(CanShare));

    public override void ApplyParameters(System.Collections.Generic.IReadOnlyDictionary<string, object> parameters)
    {
        // Only values boxed as long are taken. An int or string id is ignored and the field keeps
        // its previous value.
        if (parameters.TryGetValue("resultId", out var id) && id is long r) _resultId = r;
        if (parameters.TryGetValue("sessionId", out var session) && session is long s) _sessionId = s;
    }

    public override async Task OnAppearingAsync()
    {
        // Once loaded, a later appearance neither reloads the result nor fetches the
        // recommendation again.
        if (IsLoaded) return;
        await RunAsync(async () =>
        {
            // A session opens its review with only the session id. The result is then
            // found among the signed-in account's own results.
            if (_resultId == 0 && _sessionId > 0)
            {
                var all = await _results.GetAll();
                // If the list is null or no result matches the session, the id falls back to 0,
                // and the Get below is sent with Id 0.
                _resultId = all?.Response?.FirstOrDefault(x => x.SessionId == _sessionId)?.Id ?? 0;
            }

            // A null body or any code other than "00" throws. That skips the rest of the block, so
            // IsLoaded stays false and no recommendation is fetched.
            var response = await _results.Get(new GalneZo.Domain.Models.BaseModels.IDPayload { Id = _resultId });
            if (response?.ResponseCode != "00" || response.Response == null)
                throw new CatalogUnavailableException();

            // Show must run before the profile step, because the Headline it sets is passed into
            // Describe and then replaced by Describe's result.
            Show(response.Response.ExaminationName, response.Response.DateCreated, response.Response.Percentage,
                response.Response.ResultContent);

            // Say somewhere that this was a practice paper, not a real attempt.
            if (response.Response.IsPractice)
                SubText = Loc.F("Practice · {0}", SubText);

            // Speak in the board's own terms, when we know the board.
            var profile = await _profiles.ForAsync(response.Response.ExaminationBodyId);
            // A null Detail becomes an empty string, which keeps HasScoreDetail false.
            var view = ExamProfiles.Describe(profile, response.Response.Percentage, Headline);
            Headline = view.Headline;
            ScoreDetail = view.Detail ?? string.Empty;
            Passed = view.Passed;

            // Set last, so a throw at any earlier step leaves the view unloaded.
            IsLoaded = true;
        }, Loc.T("We couldn't load this result. Check your connection and try again."));

        if (IsLoaded) await LoadNextPaperAsync();
    }

    private async Task LoadNextPaperAsync()
    {
        // With no service or no usable id, HasNextPaper keeps its default of false.
        if (_recommend is null || _resultId <= 0) return;
        try
        {
            // Any exception from the call is swallowed and treated the same as having no
            // recommendation.
            var response = await _recommend.Next(_resultId);
            _next = response?.Response;
        }
        catch (Exception)
        {
            _next = null;
        }

        if (_next is null || !_next.HasNext)
        {
            HasNextPaper = false;
            return;
        }

        NextPaperName = _next.Name;
        // For example, 40 questions and 90 minutes give "40 questions · " followed by FormatTime's
        // text for 1h30. If either count is zero, this line is dropped.
        var detail = _next.Questions > 0 && _next.Minutes > 0
            ? Loc.F("{0} questions · {1}", _next.Questions, ExamBodyViewModel.FormatTime(TimeSpan.FromMinutes(_next.Minutes)))
            : string.Empty;
        // Blank parts are skipped. With no reason only the count line shows, and if both parts are
        // blank the detail is empty.
        NextPaperDetail = string.Join("\n",
            new[] { _next.Reason, detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
        // The upgrade button needs both an upgrade paper id and a plan name.
        HasUpgradePaper = _next.UpgradeExaminationId is not null && !string.IsNullOrWhiteSpace(_next.UpgradePlan);
        UpgradePaperButton = HasUpgradePaper
            ? Loc.F("Harder paper with the {0} plan", _next.UpgradePlan!)
            : string.Empty;
        HasNextPaper = true;
        // Set true even if Show left NextStepText empty, so the next-step area shows whenever
        // there is a card.
        HasNextStep = true;
    }

    [RelayCommand]
    private Task OpenNextPaperAsync() => OpenPaperAsync(_next?.ExaminationId);

    [RelayCommand]
    private Task OpenUpgradePaperAsync() => OpenPaperAsync(_next?.UpgradeExaminationId);

    private Task OpenPaperAsync(long? id)
    {
        // A null id, meaning no recommendation or no upgrade, falls back to the exams tab.
        if (id is null) return _nav.GoToTabAsync("exams");
        return _nav.GoToAsync("paper", new Dictionary<string, object> { ["examinationId"] = id.Value });
    }

    private void Show(string examName, DateTime date, int percentage, string content)
    {
        ExamName = string.IsNullOrWhiteSpace(examName) ? Loc.T("Paper") : examName;
        // Month abbreviations follow the current culture.
        DateText = date.ToString("d MMM yyyy");
        Headline = ResultHeadline.For(percentage, content);

        var parsed = ResultContent.Parse(content);

        // Clearing first keeps a repeated Show from duplicating rows.
        Sections.Clear();
        foreach (var section in parsed.Sections) Sections.Add(section);

        Questions.Clear();
        foreach (var question in parsed.Questions) Questions.Add(question);

        HasSections = Sections.Count > 0;
        HasQuestions = Questions.Count > 0;

        HasCorrectText = parsed.MarkedCount > 0;
        CorrectText = Loc.F("{0} of {1} right", parsed.CorrectCount, parsed.MarkedCount);
        // With 7 of 10 marked right, this gives the date, two spaces, a dot, two spaces, then "7
        // of 10 right". With nothing marked it is the date alone.
        SubText = HasCorrectText ? DateText + "  ·  " + CorrectText : DateText;

        // One honest step: where the marks were lost first.
        var weakest = parsed.Weakest;
        // The weakest section takes priority. Otherwise the missed count is used: 10 marked with 7
        // correct gives 3 and the plural wording. All correct, or nothing marked, leaves the text
        // empty.
        if (weakest is not null)
            NextStepText = Loc.F("{0} cost you the most ({1}). Practise {2} next.", weakest.Name, weakest.Score, weakest.Name.ToLowerInvariant());
        else if (parsed.MarkedCount > 0 && parsed.CorrectCount < parsed.MarkedCount)
        {
            // There is no per-topic score to point at, so point at the questions.
            var missed = parsed.MarkedCount - parsed.CorrectCount;
            // A count of one gets its own fixed sentence instead of the numbered format.
            NextStepText = missed == 1
                ? Loc.T("Go through the 1 question you missed below, then try another paper.")
                : Loc.F("Go through the {0} questions you missed below, then try another paper.", missed);
        }
        else NextStepText = string.Empty;
        HasNextStep = NextStepText.Length > 0;

        // Notes are joined one per line. An empty notes list gives empty text and leaves HasNotes
        // false.
        NotesText = string.Join("\n", parsed.Notes);
        HasNotes = NotesText.Length > 0;
    }

    /// <summary>The empty state: point at the catalog instead of leaving a dead end.</summary>
    [RelayCommand]
    private Task FindPaperAsync() => _nav.GoToTabAsync("exams");

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();

    [RelayCommand]
    private Task ShareAsync()
    {
        // Before loading, or without a share service, the command does nothing.
        if (_share is null || !IsLoaded) return Task.CompletedTask;
        // The card's second line is ScoreDetail when it is present, otherwise the date.
        var card = new ShareCard(ExamName, Headline, string.IsNullOrEmpty(ScoreDetail) ? DateText : ScoreDetail, "TalveTra · talvetra.example");
        return _share.ShareCardAsync(card, ShareTexts.Result(ExamName, Headline));
    }
}
