// Stand-in for the app's Core API server: deleting an account with a code sent by e-mail
// (/api/UserManagement/DeleteAccount and ConfirmDeleteAccount).
using System.Globalization;
using System.Security.Cryptography;
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class DeleteAccountEndpoints
{
    private const string NotYours = "You can only delete the account you're signed in with.";
    private static readonly TimeSpan CodeLife = TimeSpan.FromHours(1);

    public static void MapDeleteAccount(this WebApplication app)
    {
        var api = app.MapGroup("/api/UserManagement");

        // A new code replaces the one before it.
        api.MapPost("/DeleteAccount", (UserByIdViewModel who, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<string>(Envelope.SignInFirst);
            if (who.UserId != me.Id) return Envelope.Fail<string>(NotYours);
            var code = RandomNumberGenerator.GetInt32(1_000_000).ToString("D6", CultureInfo.InvariantCulture);
            store.DeleteCodes[me.Id] = (code, DateTime.UtcNow + CodeLife);
            store.Send(me.Email, "Your code to delete your account",
                $"Hello {me.FirstName},\r\n\r\nYour code to delete your TalveTra account is {code}. It works for an hour.\r\n\r\n"
                + "If you didn't ask to delete your account, ignore this mail: your account stays as it is.");
            return Envelope.Ok("We've emailed you a code.");
        });

        // The app encrypts the code as it does a password.
        api.MapPost("/ConfirmDeleteAccount", (ConfirmDeleteAccountViewModel confirm, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<string>(Envelope.SignInFirst);
            if (confirm.UserId != me.Id) return Envelope.Fail<string>(NotYours);
            if (!store.DeleteCodes.TryGetValue(me.Id, out var sent) || sent.ExpiresUtc <= DateTime.UtcNow)
                return Envelope.Fail<string>("No code is waiting for this account: codes last an hour. Go back and ask for a new one.");
            if (Auth.DecryptPassword(confirm.Code)?.Trim() != sent.Code)
                return Envelope.Fail<string>("That code doesn't match the one we emailed. Check it and try again.");
            Forget(store, me);
            return Envelope.Ok("Your account has been deleted.");
        });
    }

    /// <summary>The account and everything kept about it; friends who joined with its code keep their own accounts.</summary>
    private static void Forget(Store store, Account me)
    {
        store.Accounts.Remove(me);
        foreach (var token in store.Tokens.Where(t => t.Value == me.Id).Select(t => t.Key).ToList()) store.Tokens.Remove(token);
        store.Sessions.RemoveAll(s => s.UserId == me.Id);
        store.Reports.RemoveAll(r => r.UserId == me.Id);
        store.SubscriptionsOf(me.Id).Clear();
        store.Downloads.RemoveAll(d => d.UserId == me.Id);
        store.Purchases.RemoveAll(p => p.UserId == me.Id);
        store.Feedback.RemoveAll(f => f.UserId == me.Id);
        store.DeleteCodes.Remove(me.Id);
        foreach (var competition in store.Competitions) competition.Registered.Remove(me.Id);
    }
}
