using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Domain.Constant;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GalneZo.AppCore.ViewModels;

public sealed partial class ExamsViewModel : ViewModelBase
{
    public const string AllCategories = "All";

    private readonly ExamCatalog _catalog;
    private readonly INavigator _nav;
    private IReadOnlyList<ExamBodyItem> _all = Array.Empty<ExamBodyItem>();

    public ObservableCollection<CategoryChip> Categories { get; } = new();
    public ObservableCollection<ExamBodyItem> Bodies { get; } = new();

    [ObservableProperty] private string _query = string.Empty;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasMyExam))] private ExamBodyItem? _myExam;
    [ObservableProperty] private bool _isEmpty;
    [ObservableProperty] private string _emptyText = string.Empty;

    /// <summary>True when there's a local "My exam" strip to pin above the catalog.</summary>
    public bool HasMyExam => MyExam != null && string.IsNullOrWhiteSpace(Query);

    /// <summary>The displayed category — derived from whichever chip is selected (so a single select is automatic).</summary>
    private string SelectedCategory => Categories.FirstOrDefault(c => c.IsSelected)?.Label ?? AllCategories;

    public ExamsViewModel(ExamCatalog catalog, INavigator nav)
    {
        _catalog = catalog;
        _nav = nav;
        // The All chip comes first and starts selected, so the first filter shows every body.
        foreach (var cat in new[] { AllCategories }.Concat(ExamCategories.All))
            Categories.Add(new CategoryChip(cat) { IsSelected = cat == AllCategories });
    }

    public override async Task OnAppearingAsync() => await RunAsync(async () =>
    {
        _all = await _catalog.GetBodiesAsync();
        // Surface the saved "my exam" body (if any) at the top of the list, even before the first network sync.
        var myId = await _catalog.GetLocalPreparingForAsync();
        // An unknown or missing saved id leaves MyExam null, which hides the pinned strip.
        MyExam = _all.FirstOrDefault(b => b.Id == myId);
        ApplyFilter();
    }, failureMessage: Loc.T("We couldn't load the exams. Check your connection and try again."));

    [RelayCommand]
    private void PickCategory(CategoryChip chip)
    {
        // Selection is by reference, so exactly one chip ends up selected. A chip not in
        // Categories leaves none selected, and SelectedCategory then falls back to All.
        foreach (var c in Categories) c.IsSelected = ReferenceEquals(c, chip);
        ApplyFilter();
    }

    [RelayCommand]
    private Task OpenAsync(ExamBodyItem body) => _nav.GoToAsync("exam-body",
        new Dictionary<string, object?> { ["examBodyId"] = body.Id, ["examBodyName"] = body.Name });

    [RelayCommand]
    private Task RefreshAsync() => RunAsync(async () => { _all = await _catalog.GetBodiesAsync(refresh: true); ApplyFilter(); });

    /// <summary>
    /// HasMyExam reads Query but isn't raised by the generated Query notification, so it is raised
    /// here by hand.
    /// </summary>
    partial void OnQueryChanged(string value) { OnPropertyChanged(nameof(HasMyExam)); ApplyFilter(); }

    internal void ApplyFilter()
    {
        var category = SelectedCategory;
        // A whitespace-only query trims to empty and matches everything, the same rule HasMyExam
        // applies with IsNullOrWhiteSpace.
        var q = Query.Trim();
        // Featured exams float to the top (in the curated order) regardless of category; the rest sort by name.
        var filtered = _all
            .Where(b => (category == AllCategories || b.Category == category)
                        && (q.Length == 0 || b.Name.Contains(q, StringComparison.OrdinalIgnoreCase) || b.Description.Contains(q, StringComparison.OrdinalIgnoreCase)))
            .OrderBy(b => FeaturedRank(b.Name))
            .ThenBy(b => b.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();

        Bodies.Clear();
        foreach (var b in filtered) Bodies.Add(b);
        // While IsBusy is true, an empty list doesn't count as empty, so a load in progress shows
        // no empty message.
        IsEmpty = Bodies.Count == 0 && !IsBusy;
        EmptyText = q.Length > 0 ? Loc.F("No exams match “{0}”.", q) : Loc.T("No exams in this category yet.");
    }

    /// <summary>0-based position in <see cref="ExamCatalog.FeaturedNames"/>, or <see cref="int.MaxValue"/> for everything else.</summary>
    private static int FeaturedRank(string name)
    {
        var i = Array.FindIndex(ExamCatalog.FeaturedNames, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        // Non-featured names get int.MaxValue, so they sort after every featured one. For example,
        // FeaturedNames index 2 ranks third, and the rest sort by name.
        return i >= 0 ? i : int.MaxValue;
    }
}
