using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Billing;
using GalneZo.AppCore.Exam;
using GalneZo.AppCore.Services;
using GalneZo.AppCore.ViewModels;
using GalneZo.Client.Services.Implementation.IntegrationService.CoreApiService;
using GalneZo.Client.Services.Implementation.ProcessService;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Client.Services.Interface.ProcessService;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace GalneZo.AppCore
{
    /// <summary>
    /// Wires the shared mobile stack into the platform <see cref="IServiceCollection"/>.
    /// </summary>
    public static class AppCoreServices
    {
        /// <summary>
        /// Registers this tier's services and view models. The platform heads may override the store billing, app update,
        /// reminder and web checkout adapters; the defaults are only added when none is registered yet.
        /// </summary>
        /// <param name="services">The service collection built by <c>CreateMauiApp</c>.</param>
        /// <returns><paramref name="services"/> for chaining.</returns>
        public static IServiceCollection AddAppCore(this IServiceCollection services)
        {
            // Injectable wall clock.
            services.AddSingleton<TimeProvider>(TimeProvider.System);

            // Process
            services.AddSingleton<IAppSettingGeneratorService, AppSettingsProvider>();
            // Client-side cryptography used by the core-API services.
            services.AddSingleton<IClientCryptoGraphy, ClientCryptoGraphy>();

            // Integration: the client's core-API service classes.
            services.AddTransient<IUserManagementCoreApiService, UserManagementCoreApiService>();
            // Transient: each resolve builds a new client, so no state is shared between
            // consumers. A singleton that takes one of these keeps that single instance for the
            // app's lifetime.
            services.AddTransient<IExaminationBodyCoreApiService, ExaminationBodyCoreApiService>();
            services.AddTransient<IExaminationsCoreApiService, ExaminationsCoreApiService>();
            services.AddTransient<IExamineeResultCoreApiService, ExamineeResultCoreApiService>();
            services.AddTransient<IExamineeAnswerCoreApiService, ExamineeAnswerCoreApiService>();
            services.AddTransient<IExaminationEngineCoreAPIService, ExaminationEngineCoreAPIService>();
            services.AddTransient<IExaminationSessionCoreApiService, ExaminationSessionCoreApiService>();
            services.AddTransient<IExaminationQuestionCoreApiService, ExaminationQuestionCoreApiService>();
            services.AddTransient<IQuestionAnswerCoreApiService, QuestionAnswerCoreApiService>();
            services.AddTransient<IQuestionTypeCoreApiService, QuestionTypeCoreApiService>();
            services.AddTransient<IQuestionReportCoreApiService, QuestionReportCoreApiService>();
            services.AddTransient<ISubscriptionsCoreApiService, SubscriptionsCoreApiService>();
            services.AddTransient<IOnboardingCoreApiService, OnboardingCoreApiService>();
            services.AddTransient<IExamProfileCoreApiService, ExamProfileCoreApiService>();
            services.AddTransient<IReviewCoreApiService, ReviewCoreApiService>();
            services.AddTransient<IDrillCoreApiService, DrillCoreApiService>();
            services.AddTransient<IRecommendationCoreApiService, RecommendationCoreApiService>();
            services.AddTransient<IAttemptCoreApiService, AttemptCoreApiService>();
            services.AddTransient<IReadinessCoreApiService, ReadinessCoreApiService>();
            services.AddTransient<IProgressCoreApiService, ProgressCoreApiService>();
            services.AddTransient<IStudyPlanCoreApiService, StudyPlanCoreApiService>();
            services.AddTransient<ILeaderboardCoreApiService, LeaderboardCoreApiService>();
            services.AddTransient<IReferralCoreApiService, ReferralCoreApiService>();
            services.AddTransient<IPaywallCoreApiService, PaywallCoreApiService>();
            services.AddTransient<IAppMessageCoreApiService, AppMessageCoreApiService>();
            services.AddTransient<IFeatureCoreApiService, FeatureCoreApiService>();
            services.AddTransient<IOfflineCoreApiService, OfflineCoreApiService>();   // offline vault API
            // One OfflineVault serves the whole app lifetime, so every consumer sees the same
            // vault. Any transient service it takes in its constructor is held for that whole
            // lifetime too.
            services.AddSingleton<OfflineVault>();                                    // offline-vault engine
            // Feature flags: per-device switches gating the optional paths.
            services.AddSingleton<FeatureFlags>();
            services.AddTransient<IPublicSampleCoreApiService, PublicSampleCoreApiService>();
            services.AddTransient<ICommunityPostCoreApiService, CommunityPostCoreApiService>();
            services.AddTransient<IComunityPostCommentCoreApiService, ComunityPostCommentCoreApiService>();
            services.AddTransient<ICompetitionApiService, CompetitionApiService>();
            services.AddTransient<IHomePageSliderCoreApiService, HomePageSliderCoreApiService>();
            services.AddTransient<INewsLetterCoreApiService, NewsLetterCoreApiService>();
            services.AddTransient<IUtilityApiService, UtilityApiService>();

            // App state
            services.AddSingleton<SessionService>();
            // These are singletons, so every view model that takes one gets the same instance and
            // sees the same state.
            services.AddSingleton<ExamCatalog>();
            services.AddSingleton<PlanService>();
            services.AddSingleton<ExamProfiles>();
            services.AddSingleton<ExamEngine>();
            // TryAddSingleton skips this default when IStoreBilling is already registered, so a
            // head that registers its adapter before AddAppCore keeps it. A head that registers
            // after this call with AddSingleton also wins when a single IStoreBilling is resolved,
            // because the last registration is returned. An IEnumerable<IStoreBilling> would then
            // yield both.
            services.TryAddSingleton<IStoreBilling, NoStoreBilling>();   // the platform heads override with the store billing adapter
            services.AddSingleton<BillingService>();
            services.AddSingleton<DeepLinkRouter>();
            // Same rule as IStoreBilling: an IAppUpdates registration made earlier keeps this
            // default out.
            services.TryAddSingleton<IAppUpdates, NoAppUpdates>();   // the platform heads override with the in-app updates adapter
            // Same rule as IStoreBilling: an IReminders registration made earlier keeps this
            // default out.
            services.TryAddSingleton<IReminders, NoReminders>();    // the platform heads override with the notification adapter
            // Same rule as IStoreBilling: an IWebCheckout registration made earlier keeps this
            // default out.
            services.TryAddSingleton<IWebCheckout, NoWebCheckout>();     // the platform head overrides with the external-browser checkout

            // Tab / page view models
            services.AddTransient<StartupViewModel>();
            services.AddTransient<WelcomeViewModel>();
            services.AddTransient<SignInViewModel>();
            services.AddTransient<EmailSignInViewModel>();
            services.AddTransient<HomeViewModel>();
            services.AddTransient<ExamsViewModel>();
            services.AddTransient<ExamBodyViewModel>();
            services.AddTransient<PaperViewModel>();
            services.AddTransient<ExamScreenViewModel>();
            services.AddTransient<ResultsViewModel>();
            services.AddTransient<ResultViewModel>();
            services.AddTransient<ReadinessViewModel>();
            services.AddTransient<ProgressViewModel>();
            services.AddTransient<StudyPlanViewModel>();
            services.AddTransient<LeaderboardViewModel>();
            services.AddTransient<InviteViewModel>();
            services.AddTransient<OfflinePapersViewModel>();
            // These prompt and settings types are transient too, so each consumer gets its own
            // instance.
            services.AddTransient<GalneZo.AppCore.Services.PaywallPrompts>();
            services.AddTransient<GalneZo.AppCore.Services.ReviewPrompts>();
            services.AddTransient<GalneZo.AppCore.Services.ReminderSettings>();
            services.AddTransient<PlansViewModel>();
            services.AddTransient<MeViewModel>();
            services.AddTransient<DeleteAccountViewModel>();
            // Community: the per-exam post feed.
            services.AddTransient<CommunityViewModel>();
            // Community: a single post.
            services.AddTransient<PostViewModel>();
            // Competitions: the rounds list.
            services.AddTransient<CompetitionsViewModel>();
            // Competitions: a single round.
            services.AddTransient<CompetitionViewModel>();
            // Competitions: a round's ranking.
            services.AddTransient<RankingViewModel>();
            return services;
        }
    }
}

namespace GalneZo.AppCore.ViewModels
{
    /// <summary>One group link row: a name, a description, an optional image and a link.</summary>
    public sealed record GroupLink(string? Name, string? Description, string? ImageUrl, Uri? Url)
    {
        /// <summary>The image is optional: the row degrades to name + description when the asset is empty.</summary>
        public bool HasImage => !string.IsNullOrWhiteSpace(ImageUrl);
    }

    /// <summary>One row of the community posts list: an id, a title and a date text.</summary>
    public sealed record PostItem(long Id, string Title, string? DateText);
}
