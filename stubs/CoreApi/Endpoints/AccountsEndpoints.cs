// Stand-in for the app's Core API server: sign-in and account endpoints (/api/UserManagement).
using System.Globalization;
using GalneZo.Domain.Dtos.ServiceDtos;
using GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class AccountsEndpoints
{
    public static void MapAccounts(this WebApplication app)
    {
        var api = app.MapGroup("/api/UserManagement");

        api.MapPost("/Login", (LoginViewModel login, Store store) =>
        {
            var identity = (login.UserIdentity ?? string.Empty).Trim();
            var account = store.Accounts.FirstOrDefault(a =>
                string.Equals(a.Email, identity, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.UserName, identity, StringComparison.OrdinalIgnoreCase));
            if (account?.Password is null || Auth.DecryptPassword(login.Password) != account.Password)
                return Refuse("The email or password is incorrect.");
            if (!account.EmailConfirmed)
                return Refuse("Please confirm your email address before signing in. We've sent you a code.");
            return Envelope.Ok("Token: " + store.IssueToken(account));
        });

        // The bearer token here is the B2C token, not one of ours.
        api.MapPost("/LoginUsingAdB2C", (HttpContext http, Store store) =>
        {
            var email = B2CStandInTokens.EmailFrom(Auth.Bearer(http));
            if (email is null)
                return Refuse("We couldn't verify your sign-in. Please try again.");
            var account = store.Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase))
                          ?? NewB2CAccount(store, email);
            return Envelope.Ok("Token: " + store.IssueToken(account));
        });

        api.MapGet("/GetBasicUserInfo", (HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(new BasicUserDetailsViewModel { UserId = Id(me), UserName = me.UserName, UserEmail = me.Email })
                : Envelope.Fail<BasicUserDetailsViewModel>(Envelope.SignInFirst));

        api.MapGet("/GetUserDetails", (HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(new UserDetailsViewModel
                {
                    UserId = Id(me), UserName = me.UserName, UserEmail = me.Email, PhoneNumber = me.PhoneNumber,
                    FirstName = me.FirstName, LastName = me.LastName, JoinedOn = Iso(me.JoinedOn), LastOnlineOn = Iso(me.LastOnlineOn)
                })
                : Envelope.Fail<UserDetailsViewModel>(Envelope.SignInFirst));
    }

    /// <summary>A refused sign-in carries its reason in Response, where the app reads it.</summary>
    private static BaseResponseDto<string> Refuse(string message) => Envelope.Fail(message, message);

    private static Account NewB2CAccount(Store store, string email)
    {
        var name = email.Split('@')[0];
        var account = new Account
        {
            Id = store.Accounts.Max(a => a.Id) + 1, Email = email, UserName = name, FirstName = name,
            EmailConfirmed = true, JoinedOn = DateTime.UtcNow
        };
        store.Accounts.Add(account);
        return account;
    }

    private static string Id(Account account) => account.Id.ToString(CultureInfo.InvariantCulture);

    private static string Iso(DateTime? utc) => utc?.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) ?? string.Empty;
}
