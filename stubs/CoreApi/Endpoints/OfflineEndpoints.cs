// Stand-in for the app's Core API server: downloading a paper for offline study (/api/Offline),
// within OfflineRules' limits; the app then fetches the questions through MultipleExaminationQuestion.
using GalneZo.Domain.Models.DatabaseModels.OfflineModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

public static class OfflineEndpoints
{
    public static void MapOffline(this WebApplication app)
    {
        // The same plan gate as sitting the paper. A paper already downloaded gets a fresh week
        // without taking another place.
        app.MapPost("/api/Offline/Download", (long examinationId, HttpContext http, Store store) =>
        {
            var me = store.Caller(http);
            if (ExamEngineEndpoints.Refusal(store, me, examinationId, out _) is { } why)
                return Envelope.Fail<OfflineDownloadModel>(why);
            var now = DateTime.UtcNow;
            var active = store.Downloads.Where(d => d.UserId == me!.Id && d.ExpiresOn > now).ToList();
            var copy = active.FirstOrDefault(d => d.ExaminationId == examinationId);
            if (copy is null && active.Count >= OfflineRules.MaxActive)
                return Envelope.Fail<OfflineDownloadModel>(
                    $"You can keep {OfflineRules.MaxActive} papers for offline study at a time. "
                    + $"Another can be downloaded from {active.Min(d => d.ExpiresOn):d MMM HH:mm} UTC, when the oldest one expires.");
            if (copy is null)
            {
                copy = new OfflineDownload { Id = store.NextId(), DateCreated = now, CreatedById = me!.Id, UserId = me.Id, ExaminationId = examinationId };
                store.Downloads.Add(copy);
                active.Add(copy);
            }
            copy.ExpiresOn = now.AddDays(OfflineRules.KeepDays);
            copy.LastUpdatedOn = now;
            return Envelope.Ok(new OfflineDownloadModel
            {
                ExaminationId = examinationId, ExpiresOn = copy.ExpiresOn, Active = active.Count, Watermark = $"{me!.UserName} · {me.Email}"
            });
        });
    }
}
