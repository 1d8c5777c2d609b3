// Stand-in for the app's Core API server: Home's messages (/api/AppMessage), from the seed, with
// AppMessageRules' update notice for the app's own client header.
using GalneZo.Client.Helper;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Models.DatabaseModels.MessageModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class MessageEndpoints
{
    public static void MapMessages(this WebApplication app)
    {
        // Active and in their dates, for the learner's exam and plan, not dismissed: at most MaxShown.
        app.MapGet("/api/AppMessage", (HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<List<AppMessageModel>>(Envelope.SignInFirst);
            var now = DateTime.UtcNow;
            var plan = store.PlanOf(me) ?? "Free";
            var (platform, version) = SignUpSource.Platform(http.Request.Headers[ApiClientIdentity.HeaderName].ToString());
            var notice = platform is null ? null : AppMessageRules.UpdateNotice(true, platform, version, store.LatestVersions);
            var dismissed = store.Dismissals.Where(d => d.UserId == me.Id).Select(d => d.MessageKey).ToHashSet();
            return Envelope.Ok(store.Messages
                .Where(m => m.IsActive && m.StartsOn <= now && now < m.EndsOn
                            && (m.ExaminationBodyId is null || m.ExaminationBodyId == me.PreparingFor)
                            && (m.Plan is null || m.Plan == plan))
                .Select(m => new AppMessageModel
                {
                    Key = $"message-{m.Id}", Title = m.Title, Body = m.Body, ActionText = m.ActionText, ActionLink = m.ActionLink
                })
                .Prepend(notice).OfType<AppMessageModel>()
                .Where(m => !dismissed.Contains(m.Key))
                .Take(AppMessageRules.MaxShown).ToList());
        });

        app.MapPost("/api/AppMessage/Dismiss", (string key, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<AppMessageModel>(Envelope.SignInFirst);
            if (string.IsNullOrWhiteSpace(key) || key.Length > 40)
                return Envelope.Fail<AppMessageModel>("That message can't be dismissed.");
            if (!store.Dismissals.Any(d => d.UserId == me.Id && d.MessageKey == key))
                store.Dismissals.Add(new AppMessageDismissal { Id = store.NextId(), DateCreated = DateTime.UtcNow, CreatedById = me.Id, UserId = me.Id, MessageKey = key });
            return Envelope.Ok(new AppMessageModel { Key = key });
        });
    }
}
