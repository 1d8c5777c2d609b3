// Stand-in for the app's Core API server: the exam catalog, exam profiles, the learner's
// "preparing for" choice and the feature switches.
using GalneZo.Domain.Dtos.ServiceDtos.ControllerServiceDtos.ExaminationBodyDtos;
using GalneZo.Domain.Models.BaseModels;
using GalneZo.Domain.Models.DatabaseModels.FeatureModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationBodyServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.OnboardingServiceModels;

namespace GalneZo.Stubs.CoreApi.Endpoints;

/// <summary>The catalog of bodies is open to signed-out callers, as the welcome and exams screens need.</summary>
public static class CatalogEndpoints
{
    public static void MapCatalog(this WebApplication app)
    {
        app.MapGet("/api/ExaminationBody/GetAll", (Store store) =>
            Envelope.Ok(new ExaminationBodiesDto
            {
                ExaminationBodies = store.Bodies.Select(b => new ExaminationBodyResponseModel
                {
                    Id = b.Id, Name = b.Name, Description = b.Description, ImageUrl = b.ImageUrl, NumberOfExaminations = b.Papers.Count
                }).ToList()
            }));

        // A body's paper list is for signed-in callers: the exam body page asks a signed-out
        // reader to sign in instead. A single paper (a link to it) stays open.
        app.MapGet("/api/Examination/GetAll", (long? examinationBodyId, HttpContext http, Store store) =>
            store.Caller(http) is null
                ? Envelope.Fail<List<ExaminationAPIResponseModel>>(Envelope.SignInFirst)
                : Envelope.Ok(store.Papers.Values
                    .Where(p => examinationBodyId is null || p.BodyId == examinationBodyId)
                    .Select(p => ToModel(store, p)).ToList()));

        app.MapPost("/api/Examination/Get", (IDPayload id, Store store) =>
            store.Papers.TryGetValue(id.Id, out var paper)
                ? Envelope.Ok(ToModel(store, paper))
                : Envelope.Fail<ExaminationAPIResponseModel>("That paper isn't in the catalogue."));

        app.MapGet("/api/ExamProfile/GetAll", (Store store) =>
            Envelope.Ok(store.Profiles.Values.ToList()));

        app.MapGet("/api/Onboarding/PreparingFor", (HttpContext http, Store store) =>
            store.Caller(http) is { } me
                ? Envelope.Ok(new PreparingForModel { ExaminationBodyId = me.PreparingFor })
                : Envelope.Fail<PreparingForModel>(Envelope.SignInFirst));

        app.MapPost("/api/Onboarding/PreparingFor", (SetPreparingForRequestModel choice, HttpContext http, Store store) =>
        {
            if (store.Caller(http) is not { } me)
                return Envelope.Fail<PreparingForModel>(Envelope.SignInFirst);
            if (choice.ExaminationBodyId is { } bodyId && store.Body(bodyId) is null)
                return Envelope.Fail<PreparingForModel>("That exam isn't in the catalogue.");
            me.PreparingFor = choice.ExaminationBodyId;
            return Envelope.Ok(new PreparingForModel { ExaminationBodyId = me.PreparingFor });
        });

        // Every switch the Domain lists, on unless the seed turns it off.
        app.MapGet("/api/Feature", (Store store) =>
            Envelope.Ok(Features.All.Select(f => new FeatureSwitchModel
            {
                Key = f.Key, Description = f.Description, IsOn = store.IsOn(f.Key)
            }).ToList()));
    }

    private static ExaminationAPIResponseModel ToModel(Store store, Paper paper) => new()
    {
        Id = paper.Id,
        Name = paper.Name,
        ExaminationBodyName = store.Body(paper.BodyId)?.Name,
        ExaminationTeirId = paper.TierId,
        NumberOfQuestions = paper.Answerable.Count(),
        NumberOfExaminationQuestions = paper.Questions.Count,
        Examtime = TimeSpan.FromMinutes(paper.Minutes),
    };
}
