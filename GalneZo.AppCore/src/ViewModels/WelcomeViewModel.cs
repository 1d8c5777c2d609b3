using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.MauiServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>The first-run picker: which exam the learner is preparing for.</summary>
/// <remarks>
/// Shown once: <see cref="SeenKey"/> is saved when the learner continues, browses
/// or goes to sign-in. Sign-in opens as a modal that returns to the home tab.
/// </remarks>
public sealed partial class WelcomeViewModel : ViewModelBase
{
    /// <summary>
    /// The stored value is always true; it is written by continue, browse and sign-in alike.
    /// </summary>
    public const string SeenKey = "welcome.seen";

    /// <summary>How many featured exams are offered.</summary>
    private const int ChipCount = 8;

    private readonly ExamCatalog _catalog;
    private readonly INavigator _nav;
    private readonly IMauiSettingsService _settings;

    public ObservableCollection<ExamChoice> Choices { get; } = new();

    /// <summary>The picked exam. Null until the learner picks.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ContinueText))]
    public partial ExamChoice? Selected { get; set; }

    /// <summary>Reads <c>Continue with</c> and the picked exam's name, or just <c>Continue</c>.</summary>
    public string ContinueText
        => Selected is null ? "Continue" : Loc.F("Continue with {0}", Selected.Label);

    public WelcomeViewModel(ExamCatalog catalog, INavigator nav, IMauiSettingsService settings)
    {
        _catalog = catalog;
        _nav = nav;
        _settings = settings;
    }

    public override async Task OnAppearingAsync()
    {
        // Choices lives as long as the view model, so loading only while it is empty stops the
        // chips being added twice and keeps the current pick when the page appears again.
        if (Choices.Count > 0) return;
        await RunAsync(async () =>
        {
            var featured = await _catalog.GetFeaturedAsync();
            var preferred = await _catalog.GetLocalPreparingForAsync();
            foreach (var f in featured.Take(ChipCount))
                Choices.Add(new ExamChoice(f.Id, f.Name));

            // Coming back to change an answer shows the previous pick. If it is
            // not among the featured chips it is put in front of them.
            if (preferred is { } pid && Choices.All(c => c.Id != pid))
            {
                // The pick is looked up among all bodies. If no body has that id, nothing is
                // inserted and the selection below finds no chip, so Selected stays null.
                var body = (await _catalog.GetBodiesAsync(false)).FirstOrDefault(b => b.Id == pid);
                if (body is not null) Choices.Insert(0, new ExamChoice(body.Id, body.Name));
            }
            // All chips are unselected at this point, so Pick selects rather than toggles. A
            // missing id gives Pick(null), which clears everything.
            if (preferred is { } id)
                Pick(Choices.FirstOrDefault(c => c.Id == id));
        }, Loc.T("We couldn't load the exam list. You can still browse exams."));
    }

    /// <summary>
    /// Radio behaviour: selecting marks one chip and unmarks the rest; picking the
    /// selected chip again clears the selection.
    /// </summary>
    [RelayCommand]
    private void Pick(ExamChoice? choice)
    {
        // IsSelected is read before it is overwritten, so the chip already selected turns off. A
        // null choice unmarks every chip.
        foreach (var b in Choices)
            b.IsSelected = ReferenceEquals(b, choice) && !b.IsSelected;
        // Taken from the chips rather than the argument, so toggling a chip off leaves Selected
        // null.
        Selected = Choices.FirstOrDefault(c => c.IsSelected);
    }

    [RelayCommand]
    private async Task ContinueAsync()
    {
        // Null is real: choosing nothing clears the saved preference.
        await _catalog.SetLocalPreparingForAsync(Selected?.Id);
        await FinishAsync("home");
    }

    /// <summary>
    /// Only marks the page as seen; unlike continue and sign-in, the saved preference is left as it
    /// was.
    /// </summary>
    [RelayCommand]
    private Task BrowseAsync() => FinishAsync("exams");

    [RelayCommand]
    private async Task SignInAsync()
    {
        // The pick and the seen flag are saved before the modal opens, so both are kept even if
        // sign-in is abandoned.
        await _catalog.SetLocalPreparingForAsync(Selected?.Id);
        await _settings.Save(SeenKey, true);
        await _nav.ShowModalAsync("signin", new Dictionary<string, object> { ["returnRoute"] = "home" });
    }

    private async Task FinishAsync(string tab)
    {
        // Written before navigating, so the flag is stored even if the tab change fails.
        await _settings.Save(SeenKey, true);
        await _nav.GoToTabAsync(tab);
    }
}
