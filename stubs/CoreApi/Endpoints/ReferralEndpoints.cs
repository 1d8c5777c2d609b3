// Stand-in for the app's Core API server: invite codes (/api/Referral), one per account, and the
// claim that links an account to the friend whose code it used.
using System.Globalization;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Domain.Models.DatabaseModels.LeaderboardModels;
using GalneZo.Domain.Models.DatabaseModels.ReferralModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class ReferralEndpoints
{
    public static void MapReferral(this WebApplication app)
    {
        app.MapGet("/api/Referral", (HttpContext http, Store store) =>
            store.Caller(http) is { } me ? Envelope.Ok(Model(store, me)) : Envelope.Fail<ReferralModel>(Envelope.SignInFirst));

        // A refusal's reason goes in ResponseMessage, where the app shows it.
        app.MapPost("/api/Referral/Claim", (ReferralClaimRequestModel claim, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<ReferralModel>(Envelope.SignInFirst);
            var code = (claim.Code ?? string.Empty).Trim();
            var friend = store.Accounts.FirstOrDefault(a => string.Equals(CodeOf(a), code, StringComparison.OrdinalIgnoreCase));
            var why = code.Length == 0 ? "Type your friend's invite code first."
                : me.ReferredBy is not null ? "You've already used an invite code on this account."
                : friend is null ? $"There's no invite code {code}. Check it with your friend."
                : friend == me ? "That's your own invite code - share it with a friend instead."
                : null;
            if (why is not null) return Envelope.Fail<ReferralModel>(why);
            me.ReferredBy = friend!.Id;
            me.ReferredOn = DateTime.UtcNow;
            return Envelope.Ok(Model(store, me));
        });
    }

    /// <summary>The account's code, the same at every run: up to six letters of the first name and the id.</summary>
    public static string CodeOf(Account account)
    {
        var letters = new string(account.FirstName.Where(char.IsAsciiLetter).Take(6).ToArray()).ToUpperInvariant();
        return (letters.Length > 0 ? letters : "FRIEND") + account.Id.ToString("D3", CultureInfo.InvariantCulture);
    }

    private static ReferralModel Model(Store store, Account me)
    {
        var friends = store.Accounts.Where(a => a.ReferredBy == me.Id).ToList();
        return new ReferralModel
        {
            Code = CodeOf(me),
            Joined = friends.Count,
            Active = friends.Count(f => store.Sessions.Any(s => s.UserId == f.Id && s.Result is not null)),
            CanClaim = me.ReferredBy is null,
            InvitedBy = me.ReferredBy is { } by && store.Account(by) is { } inviter
                ? LeaderboardRules.DisplayName(inviter.FirstName, inviter.LastName) : null,
            RewardsOn = store.IsOn(Features.ReferralRewards),
            // A free week of Standard for each friend who joined with the code and bought a plan.
            Rewards = friends.Count(f => store.SubscriptionsOf(f.Id).Any(s => s.isPaid))
        };
    }
}
