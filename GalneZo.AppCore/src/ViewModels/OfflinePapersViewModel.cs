/*
 * Lists the papers held in the offline vault and lets the user open or remove them. Each
 * appearance rebuilds Papers from the vault and then sets IsEmpty. Opening goes to the exam route
 * with the examination id under the "offline" key. Removing deletes the paper from the vault
 * before taking it off the visible list.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Localization;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace GalneZo.AppCore.ViewModels;

public sealed record OfflinePaperItem(long ExaminationId, string Name, string Detail);

public sealed partial class OfflinePapersViewModel : ViewModelBase
{
    private readonly OfflineVault _vault;
    private readonly INavigator _nav;

    public ObservableCollection<OfflinePaperItem> Papers { get; } = new();

    [ObservableProperty] private bool _isEmpty;

    public OfflinePapersViewModel(OfflineVault vault, INavigator nav)
    {
        _vault = vault;
        _nav = nav;
    }

    public override async Task OnAppearingAsync()
    {
        // Clearing first stops entries being duplicated when the page appears again.
        Papers.Clear();
        foreach (var e in await _vault.ListAsync())
        {
            // An empty exam name drops both the name and its separator, so the detail starts
            // directly with the minutes, e.g. "90 min · until …".
            var exam = e.ExamName.Length > 0 ? e.ExamName + " · " : string.Empty;
            Papers.Add(new OfflinePaperItem(e.ExaminationId, e.PaperName,
                Loc.F("{0}{1} min · until {2:ddd d MMM}", exam, e.Minutes, e.ExpiresUtc.ToLocalTime())));
        }
        IsEmpty = Papers.Count == 0;
    }

    [RelayCommand]
    private Task OpenAsync(OfflinePaperItem item) =>
        _nav.GoToAsync("exam", new Dictionary<string, object> { ["offline"] = item.ExaminationId });

    [RelayCommand]
    private async Task RemoveAsync(OfflinePaperItem item)
    {
        await _vault.RemoveAsync(item.ExaminationId);
        Papers.Remove(item);
        // IsEmpty is recomputed here because removing the last paper must show the empty state
        // without reloading from the vault.
        IsEmpty = Papers.Count == 0;
    }

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();
}
