// Stand-in for the app's Core API server: the plan catalogue and the caller's subscriptions
// (/api/Subscriptions), where paid plans were bought from (/api/Paywall) and why someone chose
// Free (/api/Onboarding/PlanFeedback). A billing stand-in: every account is unpaid, nothing here
// makes one paid, and only a test's own Store.GrantPlan call adds a subscription.
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels;
using GalneZo.Domain.Models.DatabaseModels.PaywallModels;
using GalneZo.Domain.Models.DatabaseModels.PlanFeedbackModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.SubscriptionModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class BillingEndpoints
{
    private const string NotYours = "You can only see the plan of the account you're signed in with.";

    public static void MapBilling(this WebApplication app)
    {
        // Price is the monthly price; the app works out the yearly one.
        app.MapGet("/api/Subscriptions/GetActualSubscription", (Store store) =>
            Envelope.Ok(store.Plans.Select(p => new CoreSubscriptionResponseModel
            {
                Id = p.Id, Name = p.Name, Description = p.Description, Price = (float)p.MonthlyPrice
            }).ToList()));

        // Null for an account that never had a plan.
        app.MapPost("/api/Subscriptions/GetUserLastSubscription", (IDPayload id, HttpContext http, Store store) =>
            Refusal(store.Caller(http), id) is { } why
                ? Envelope.Fail<UserSubscription>(why)
                : store.SubscriptionsOf((int)id.Id).MaxBy(s => s.SubscriptionDate) is { } last
                    ? Envelope.Ok(last)
                    : Envelope.Ok<UserSubscription>(null, "This account is on the Free plan."));

        app.MapPost("/api/Subscriptions/GetUserSubscriptions", (IDPayload id, HttpContext http, Store store) =>
            Refusal(store.Caller(http), id) is { } why
                ? Envelope.Fail<List<UserSubscription>>(why)
                : Envelope.Ok(store.SubscriptionsOf((int)id.Id).OrderByDescending(s => s.SubscriptionDate).ToList()));

        // Analytics only: records where a purchase began, and grants nothing.
        app.MapPost("/api/Paywall/Purchase", (PurchaseSourceRequestModel bought, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<PurchaseSourceCount>(Envelope.SignInFirst);
            var period = (bought.Period ?? string.Empty).ToLowerInvariant();
            var why = !PaywallSources.All.Contains(bought.Source) ? $"There's no paywall called {bought.Source}."
                : store.Plan(bought.Plan) is null ? $"There's no plan called {bought.Plan}."
                : period is not ("monthly" or "yearly") ? "A plan is bought monthly or yearly."
                : null;
            if (why is not null) return Envelope.Fail<PurchaseSourceCount>(why);
            var now = DateTime.UtcNow;
            store.Purchases.Add(new PurchaseSource
            {
                Id = store.NextId(), DateCreated = now, CreatedById = me.Id, LastUpdatedOn = now, UserId = me.Id,
                Source = bought.Source, Plan = PlanWording.DisplayName(bought.Plan), Period = period, Store = bought.Store ?? string.Empty
            });
            return Envelope.Ok(new PurchaseSourceCount { Source = bought.Source, Purchases = store.Purchases.Count(p => p.Source == bought.Source) });
        });

        app.MapPost("/api/Onboarding/PlanFeedback", (PlanFeedback feedback, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me) return Envelope.Fail<PlanFeedback>(Envelope.SignInFirst);
            if (!PlanFeedbackReasons.All.Contains(feedback.Reason)) return Envelope.Fail<PlanFeedback>("Pick one of the reasons shown.");
            var now = DateTime.UtcNow;
            var row = new PlanFeedback { Id = store.NextId(), DateCreated = now, CreatedById = me.Id, LastUpdatedOn = now, UserId = me.Id, Reason = feedback.Reason };
            store.Feedback.Add(row);
            return Envelope.Ok(row);
        });
    }

    private static string? Refusal(Account? me, IDPayload id)
        => me is null ? Envelope.SignInFirst : id.Id != me.Id ? NotYours : null;
}
