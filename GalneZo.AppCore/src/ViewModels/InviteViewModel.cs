/*
 * Backs the invite screen. On appearing it fetches the caller's referral summary, and Show turns
 * it into display texts and visibility flags. Claiming a friend's code calls the same API, then
 * reuses Show with the returned summary. Sharing builds its text from ShareTexts and the loaded
 * Code.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>The texts the share sheet offers, in the few shapes they take.</summary>
public static class ShareTexts
{
    public const string Site = "https://examprep.example";

    /// <summary>
    /// The site address fills {0} and the code fills {1}, after a line break.
    /// </summary>
    public static string Invite(string code) =>
        Loc.F("I'm preparing for my exams with TalveTra - practice papers, daily drills and a predicted score. Try it: {0}\nMy invite code: {1}", Site, code);

    /// <summary>
    /// The arguments are passed exam first, but the headline comes first in the text.
    /// </summary>
    public static string Result(string exam, string headline) =>
        Loc.F("I got {0} in {1} on TalveTra. {2}", headline, exam, Site);

    public static string Streak(int days) =>
        Loc.F("{0} days in a row studying on TalveTra. {1}", days, Site);
}

/// <summary>The caller's own invite code, how many have joined and the free weeks earned. Claiming a
/// friend's code happens here too.</summary>
public sealed partial class InviteViewModel : ViewModelBase
{
    private readonly IReferralCoreApiService _api;
    /// <summary>
    /// This is optional. Without it, sharing does nothing.
    /// </summary>
    private readonly IShareService? _share;
    private readonly IDialogService _dialogs;
    private readonly INavigator _nav;

    public InviteViewModel(IReferralCoreApiService api, IDialogService dialogs, INavigator nav, IShareService? share = null)
    {
        _api = api;
        _dialogs = dialogs;
        _nav = nav;
        _share = share;
    }

    [ObservableProperty] private bool _isLoaded;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(CodeDescription))] private string _code = string.Empty;
    public string CodeDescription => Loc.F("Your invite code is {0}", Code);
    [ObservableProperty] private string _friendsText = string.Empty;
    [ObservableProperty] private bool _canClaim;
    [ObservableProperty] private string _friendCode = string.Empty;
    [ObservableProperty] private string _invitedByText = string.Empty;
    [ObservableProperty] private bool _hasInvitedBy;
    [ObservableProperty] private string _rewardRuleText = string.Empty;
    [ObservableProperty] private bool _hasRewardRule;
    [ObservableProperty] private string _rewardsText = string.Empty;
    [ObservableProperty] private bool _hasRewards;

    public override Task OnAppearingAsync() => RunAsync(async () =>
    {
        var res = await _api.Get();
        // Both a response code other than "00" and a missing body throw before Show runs, so the
        // earlier values and IsLoaded stay as they were.
        if (res?.ResponseCode != "00" || res.Response is null) throw new InvalidOperationException();
        Show(res.Response);
    }, Loc.T("We couldn't load your invite code. Check your connection and try again."));

    /// <summary>
    /// Sets every display field from one summary. Both loading and a successful claim use it.
    /// </summary>
    internal void Show(Domain.Models.DatabaseModels.ReferralModels.ReferralModel r)
    {
        Code = r.Code;
        // Joined picks the sentence shape, and Active refines it. For example, Joined 3 with
        // Active 1 gives "3 friends joined · 1 has taken a paper.", and Joined 1 with Active 0
        // gives "1 friend joined."
        FriendsText = r.Joined switch
        {
            0 => Loc.T("No friends have joined with your code yet."),
            1 => r.Active == 1 ? Loc.T("1 friend joined and has taken a paper.") : Loc.T("1 friend joined."),
            _ => r.Active == 0 ? Loc.F("{0} friends joined.", r.Joined)
                : r.Active == 1 ? Loc.F("{0} friends joined · 1 has taken a paper.", r.Joined)
                : Loc.F("{0} friends joined · {1} have taken a paper.", r.Joined, r.Active),
        };
        CanClaim = r.CanClaim;
        HasInvitedBy = r.InvitedBy is not null;
        InvitedByText = r.InvitedBy is null ? string.Empty : Loc.F("You joined with {0}'s code.", r.InvitedBy);
        // Shown only while the offer is on.
        HasRewardRule = r.RewardsOn;
        // The text is always set. HasRewardRule alone decides whether it shows.
        RewardRuleText = Loc.T("Get a free week of Standard for every friend who joins with your code and buys a plan.");
        HasRewards = r.Rewards > 0;
        // A count of 0 still produces the plural sentence, but HasRewards is false, so it is
        // hidden.
        RewardsText = r.Rewards == 1
            ? Loc.T("You've earned 1 free week of Standard.")
            : Loc.F("You've earned {0} free weeks of Standard.", r.Rewards);
        // Set last, so the view sees the loaded state only once every other field is filled.
        IsLoaded = true;
    }

    [RelayCommand]
    private Task ShareAsync() => _share is null || Code.Length == 0
        ? Task.CompletedTask
        : _share.ShareTextAsync(Loc.T("Invite a friend"), ShareTexts.Invite(Code));

    [RelayCommand]
    private Task ClaimAsync() => RunAsync(async () =>
    {
        // Blank or whitespace input returns without calling the API or showing anything.
        if (string.IsNullOrWhiteSpace(FriendCode)) return;
        var res = await _api.Claim(FriendCode);
        if (res?.ResponseCode != "00" || res.Response is null)
        {
            await _dialogs.AlertAsync(Loc.T("Invite code"),
                res?.ResponseMessage is { Length: > 0 } msg and not "Process failed"
                    ? msg : Loc.T("We couldn't check that code just now. Try again."), "OK");
            return;
        }
        // The input is cleared only on success. After a failure it is left for the user to
        // correct.
        FriendCode = string.Empty;
        Show(res.Response);
        await _dialogs.ToastAsync(Loc.T("Thanks - that counts for your friend."));
    }, Loc.T("We couldn't check that code. Try again."));

    [RelayCommand]
    private Task BackAsync() => _nav.GoBackAsync();
}

/// <summary>One row of the leaderboard. <paramref name="IsMe"/> marks the caller's own row.</summary>
public sealed record LeaderboardRowView(string Place, string Name, string Points, bool IsMe)
{
    /// <summary>
    /// Joins the three display strings with commas, for example "3, name, 120".
    /// </summary>
    public string Description => $"{Place}, {Name}, {Points}";
}
