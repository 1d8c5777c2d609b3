using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.DatabaseModels.ReadinessModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>The "are you exam-ready?" destination.
/// The HOME prediction counts only the EXAM's own topics (<c>likelihood > 0</c>),
/// so a mastered-but-off-exam topic never inflates it. The
/// prediction MUST show its band/confidence, never a bare number — when the
/// profile isn't locked the API answers CANONICAL and we show the generic 0–200
/// band ("Lock your exam for a sharper number"), never hard-coded UPSC pipes.
/// The weakest-topic list is the headline insight (reuses the progress-weakness
/// keystone via the same endpoint's topic breakdowns).</summary>
public sealed partial class ReadinessViewModel : ViewModelBase
{
    private readonly IReadinessCoreApiService _api;
    private readonly ExamProfiles _profiles;
    private readonly INavigator _nav;
    private long _bodyId;
    private readonly FeatureFlags _features;

    public ObservableCollection<ReadinessScoreItem> Recent { get; } = new();
    public ObservableCollection<ReadinessTopicItem> Weakest { get; } = new();
    public ObservableCollection<ReadinessTopicItem> Strongest { get; } = new();

    public ReadinessViewModel(IReadinessCoreApiService api, ExamProfiles profiles, INavigator nav,
        FeatureFlags? features = null)
    { _features = features!; _api = api; _profiles = profiles; _nav = nav; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(PredictedLabel))] string examName = string.Empty;
    public string PredictedLabel => Loc.F("{0} · predicted score", ExamName);

    [ObservableProperty] bool isLoaded;

    // Prediction — three mutually-exclusive states:
    //   HasPrediction  ⇒ show the band as THE hero + a "why this number" one-liner.
    //   HasNoPrediction ⇒ a LOCKED profile whose evidence is too thin to estimate;
    //       we show one encouraging line (the backend's NoPrediction string) and
    //       deliberately NO band at all — never a misleading 0–200.
    //   neither        ⇒ no profile here yet; we ask the learner to lock one.
    [ObservableProperty] bool hasPrediction;
    [ObservableProperty] bool hasNoPrediction;
    [ObservableProperty] string headline = string.Empty;      // e.g. "Pass — 132/200" / "Almost there" / "132 — 12 above the cut"
    [ObservableProperty] string detail = string.Empty;        // optional one-liner (practice-driven / cut adaptation)
    [ObservableProperty] bool hasDetail;
    [ObservableProperty] string confidenceText = string.Empty; // e.g. "54% likely to pass · Medium confidence"
    [ObservableProperty] string passText = string.Empty;       // "Favourable cut: 112 (no adjustment)"
    [ObservableProperty] bool hasPassText;
    [ObservableProperty] bool isBelowPass;

    [ObservableProperty] bool hasRecent;

    // Where to drill next — the honest, ACHIEVABLE answer to "what pulls my score up".
    [ObservableProperty] string harderText = string.Empty;   // "Finish harder to start the rest"
    [ObservableProperty] bool hasHarder;
    // The weakest-topics → targeted-practice drill path (the keystone made tappable).
    [ObservableProperty] bool hasWeakest;
    [ObservableProperty] bool hasStrongest;
    [ObservableProperty] bool showDrill;
    [ObservableProperty] string coverageText = string.Empty; // "142 of 360 topics practised"
    [ObservableProperty] bool hasCoverage;

    // A resolve/load failure locks the action buttons (never a dead but tappable
    // control) — False is the safe default so the off-state needs no thread-affine write.
    [ObservableProperty] bool isDisabled = false;

    public override void ApplyParameters(IReadOnlyDictionary<string, object?> parameters)
    {
        // Only an exact boxed long is taken, so a missing or differently typed "examBodyId" leaves
        // _bodyId as it was, which is 0 on a fresh instance.
        if (parameters.TryGetValue("examBodyId", out var eb) && eb is long id) _bodyId = id;
        // Setting ExamName also raises a change for PredictedLabel, so the label follows the name.
        if (parameters.TryGetValue("examBodyName", out var en) && en is string n) ExamName = n;
    }

    public override async Task OnAppearingAsync() => await RunAsync(async () =>
    {
        var resp = await _api.Get(_bodyId);
        // Content-empty headline must surface as a local load error (never a benign
        // snackbar with IsLoaded=false).
        if (resp?.ResponseCode != "00" || resp.Response is null)
            throw new CatalogUnavailableException();
        var r = resp.Response;
        // The profile is looked up only after the readiness response has passed the check, so a
        // failed call makes no profile request.
        var profile = await _profiles.ForAsync(_bodyId);
        Show(r, profile);
        // IsLoaded is set last, so it stays false if the check or Show throws.
        IsLoaded = true;
    }, Loc.T("We couldn't work out your readiness. Check your connection and try again."));

    private void Show(ReadinessModel r, ExamProfileModel profile)
    {
        // Neither state for an exam whose readiness isn't shown; the page then says so.
        HasPrediction = r.Enabled && r.Predicted is not null;
        HasNoPrediction = r.Enabled && r.Predicted is null;
        var score = r.Predicted is { } predicted ? ExamProfiles.Predicted(profile, predicted) : null;
        Headline = score is null ? ReadinessText.Summary(r, profile) : score.Headline;
        Detail = score?.Detail ?? string.Empty;
        HasDetail = Detail.Length > 0;
        // Without a prediction the headline already asks for a mock.
        ConfidenceText = HasPrediction ? ReadinessText.Confidence(r) : string.Empty;
        PassText = ReadinessText.Pass(r, profile) ?? string.Empty;
        HasPassText = PassText.Length > 0;
        IsBelowPass = r.PointsFromPass < 0;

        Recent.Clear();
        foreach (var s in r.Recent)
            Recent.Add(new ReadinessScoreItem(s.PaperName, s.Date.ToLocalTime().ToString("d MMM"),
                ExamProfiles.Predicted(profile, s.Percentage).Headline));
        HasRecent = Recent.Count > 0;

        HasHarder = r.HarderAverage is not null;
        HarderText = r.HarderAverage is { } harder
            ? Loc.F("{0} harder papers · average {1}", r.HarderCount, ExamProfiles.Predicted(profile, harder).Headline)
            : string.Empty;

        Fill(Weakest, r.Weakest);
        Fill(Strongest, r.Strongest);
        HasWeakest = Weakest.Count > 0;
        HasStrongest = Strongest.Count > 0;
        ShowDrill = HasWeakest;
        HasCoverage = r.TopicsTotal > 0;
        CoverageText = HasCoverage ? Loc.F("{0} of {1} topics practised", r.TopicsPractised, r.TopicsTotal) : string.Empty;
    }

    private static void Fill(ObservableCollection<ReadinessTopicItem> list, IEnumerable<ReadinessTopic> topics)
    {
        // Clearing first makes a repeat appearance replace the list instead of appending to it. An
        // empty topic sequence leaves the list empty.
        list.Clear();
        foreach (var t in topics)
            list.Add(new ReadinessTopicItem(t.Name,
                Loc.F("{0} of {1} right", t.Right, t.Total), t.Percentage));
    }

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();

    // Find practice (or mock tests) for THIS exam body.
    [RelayCommand]
    private Task FindPaperAsync() => _nav.GoToAsync("exam-body", new Dictionary<string, object?>
    {
        ["examBodyId"] = _bodyId,
        ["examBodyName"] = ExamName
    });

    // One-tap targeted practice on this exam's weakest topics.
    [RelayCommand]
    private Task DrillAsync() => _nav.GoToAsync("exam", new Dictionary<string, object?>
    {
        ["drill"] = _bodyId
    });
}
