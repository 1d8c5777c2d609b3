/*
 * Drives the study-plan page for one exam body: it loads the exam profile and plan, then mirrors
 * the server's plan into bindable lists and flags. Every server call runs inside the base
 * RunAsync, and every successful reply passes through Required and Show, so the screen always
 * shows the server's latest plan. Picking a target saves it at once; _showing keeps Show's own
 * reselection from looping back into another save. The outcome prompt, the outcome form and the
 * "tell us" link are kept mutually exclusive by Show and OpenOutcome.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Models.DatabaseModels;
using StudyPlanModels = GalneZo.Domain.Models.DatabaseModels.StudyPlanModels;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// The exam plan: set a target score, see what to work on and how ready
/// they are, and tell the app the real score when they get it back.
/// </summary>
public sealed partial class StudyPlanViewModel : ViewModelBase
{
    private readonly IStudyPlanCoreApiService _api;
    private readonly ExamProfiles _profiles;
    private readonly INavigator _nav;
    /// <summary>
    /// Placeholder profile until OnAppearingAsync loads the real one for _bodyId.
    /// </summary>
    private ExamProfileModel _profile = ExamProfileModel.Default(0);
    private long _bodyId;
    /// <summary>
    /// True only while Show is refilling the page, so selection changes made during that time are
    /// not treated as user picks.
    /// </summary>
    private bool _showing;
    private readonly FeatureFlags _features;

    public StudyPlanViewModel(IStudyPlanCoreApiService api, ExamProfiles profiles,
        INavigator nav, FeatureFlags? features = null)
    {
        _features = features;
        _api = api;
        _profiles = profiles;
        _nav = nav;
    }

    public ObservableCollection<PlanItemView> Items { get; } = new();
    public ObservableCollection<ScoreOption> ScoreOptions { get; } = new();

    [ObservableProperty, NotifyPropertyChangedFor(nameof(OutcomeQuestion))]
    public partial string ExamName { get; set; } = string.Empty;

    public string OutcomeQuestion => Loc.F("Have you taken the real {0} exam?", ExamName);

    [ObservableProperty] public partial bool IsLoaded { get; set; }
    [ObservableProperty] public partial string SummaryText { get; set; } = string.Empty;
    [ObservableProperty] public partial string TargetText { get; set; } = string.Empty;
    [ObservableProperty] public partial bool HasTarget { get; set; }

    public override void ApplyParameters(IReadOnlyDictionary<string, object> parameters)
    {
        // The value must be a boxed long; any other type leaves _bodyId unchanged.
        if (parameters.TryGetValue("examBodyId", out var id) && id is long body) _bodyId = body;
        if (parameters.TryGetValue("examBodyName", out var name) && name is string text) ExamName = text;
    }

    public override async Task OnAppearingAsync()
    {
        await RunAsync(async () =>
        {
            // The profile must be loaded before Show, which builds the score options and target
            // text from it.
            _profile = await _profiles.ForAsync(_bodyId);
            Show(Required(await _api.Get(_bodyId)));
        }, Loc.T("We couldn't load your plan. Check your connection and try again."));
    }

    private static StudyPlanModels.StudyPlanModel Required(
        GalneZo.Domain.Dtos.ServiceDtos.BaseResponseDto<StudyPlanModels.StudyPlanModel>? response)
    {
        // Only code "00" with a non-null body counts as success; anything else throws, and
        // RunAsync turns that into the caller's error message.
        if (response?.ResponseCode != "00" || response.Response is null)
        {
            throw new InvalidOperationException();
        }
        return response.Response;
    }

    /// <summary>
    /// Puts a plan from the server on screen. The target picker is refilled under _showing, so
    /// selecting the saved target here does not save it again.
    /// </summary>
    private void Show(StudyPlanModels.StudyPlanModel plan)
    {
        _showing = true;
        try
        {
            Items.Clear();
            foreach (var item in plan.Items)
                Items.Add(new PlanItemView(item.Key, item.Title, item.Detail, item.Done, item.Action));
            ScoreOptions.Clear();
            foreach (var option in ExamProfiles.Options(_profile))
                ScoreOptions.Add(option);
            // Becomes null when no option's Stored equals plan.Target.
            SelectedTarget = ScoreOptions.FirstOrDefault(o => o.Stored == plan.Target);
            SummaryText = StudyPlanText.Summary(plan);
            TargetText = StudyPlanText.Target(plan, _profile) ?? string.Empty;
            HasTarget = plan.Target is not null;
            // The prompt is shown only when the server asks and the form is closed; the link is
            // shown only when the server does not ask and the form is closed, so the two never
            // appear together.
            AskOutcome = plan.AskOutcome && !IsOutcomeFormOpen;
            CanTellOutcome = !plan.AskOutcome && !IsOutcomeFormOpen;
            IsLoaded = true;
        }
        finally
        {
            _showing = false;
        }
    }

    [ObservableProperty] public partial ScoreOption? SelectedTarget { get; set; }

    partial void OnSelectedTargetChanged(ScoreOption? value)
    {
        if (!_showing && value is not null)
        {
            // Not awaited; because RunAsync returns immediately while IsBusy is set, a pick made
            // during another call is not saved.
            SaveTargetAsync(value.Stored);
        }
    }

    private Task SaveTargetAsync(int? stored)
    {
        return RunAsync(async () =>
        {
            var response = await _api.SetTarget(new StudyPlanModels.StudyTargetRequestModel
            {
                ExaminationBodyId = _bodyId,
                Target = stored,
            });
            // The reply's Show resets SelectedTarget with _showing set, so it does not trigger
            // another save.
            Show(Required(response));
        }, Loc.T("We couldn't save your target. Try again."));
    }

    [RelayCommand]
    private Task ClearTargetAsync() => SaveTargetAsync(null);

    [ObservableProperty] public partial bool AskOutcome { get; set; }
    [ObservableProperty] public partial bool IsOutcomeFormOpen { get; set; }
    [ObservableProperty] public partial bool CanTellOutcome { get; set; }
    [ObservableProperty] public partial ScoreOption? SelectedRealScore { get; set; }
    [ObservableProperty] public partial string OutcomeText { get; set; } = string.Empty;
    [ObservableProperty] public partial bool HasOutcome { get; set; }

    [RelayCommand]
    private void OpenOutcome()
    {
        // Hides both the prompt and the link while the form is open.
        IsOutcomeFormOpen = true;
        AskOutcome = false;
        CanTellOutcome = false;
    }

    [RelayCommand]
    private Task NotYetAsync()
    {
        return RunAsync(async () =>
        {
            // Reports that the real exam has not been taken; the server's reply decides whether
            // the prompt comes back.
            var response = await _api.ReportOutcome(new StudyPlanModels.ExamOutcomeRequestModel
            {
                ExaminationBodyId = _bodyId,
                TookRealExam = false,
            });
            Show(Required(response));
        }, Loc.T("We couldn't save that. Try again."));
    }

    [RelayCommand]
    private Task SaveOutcomeAsync()
    {
        return RunAsync(async () =>
        {
            var response = await _api.ReportOutcome(new StudyPlanModels.ExamOutcomeRequestModel
            {
                ExaminationBodyId = _bodyId,
                TookRealExam = true,
                RealScore = SelectedRealScore?.Stored,
            });
            Show(Required(response));
            // Show runs while the form is still open, so AskOutcome and CanTellOutcome both stay
            // false; closing the form afterwards leaves neither showing, only the thanks text.
            IsOutcomeFormOpen = false;
            OutcomeText = S.ThanksForTellingUsItHelps;
            HasOutcome = true;
        }, Loc.T("We couldn't save that. Try again."));
    }

    [RelayCommand]
    private Task OpenItemAsync(PlanItemView item)
    {
        // Unrecognised actions fall through to the exam-body page for this exam.
        return item.Action switch
        {
            "Drill" => _nav.GoToAsync("exam",
                new Dictionary<string, object> { ["drill"] = _bodyId }),
            "Review" => _nav.GoToAsync("exam", new Dictionary<string, object> { ["review"] = true }),
            "Readiness" => _nav.GoToAsync("readiness", Exam()),
            _ => _nav.GoToAsync("exam-body", Exam()),
        };
    }

    /// <summary>
    /// Uses the same keys ApplyParameters reads, so the target page gets this exam's id and name.
    /// </summary>
    private Dictionary<string, object> Exam() => new()
    {
        ["examBodyId"] = _bodyId,
        ["examBodyName"] = ExamName,
    };

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();
}
