/*
 * Builds the app's settings record, holding the API base URL, legal links, sign-in configuration,
 * encryption values and store subscription ids, and returns that one instance on every later call.
 * The constructor also sets ApiClientIdentity from the platform and app version, so that name is
 * in place as soon as the provider exists, before any settings are built. The subscription ids
 * depend on the platform that IPlatformInfo reports.
 */
using GalneZo.AppCore.Abstractions;
using GalneZo.Client.Helper;
using GalneZo.Client.Services.Interface.ProcessService;
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.AppCore.Services;

/// <summary>
/// The app's endpoints and sign-in identifiers, built once.
/// </summary>
/// <remarks>
/// Windows uses its own subscription product ids.
/// </remarks>
public sealed class AppSettingsProvider : IAppSettingGeneratorService
{
    private readonly IPlatformInfo _platform;

    /// <summary>
    /// Init-only, so it is fixed at construction and copied into the settings on the first build.
    /// A non-empty MINOVO_API_URL replaces the default; an empty value is ignored.
    /// </summary>
    public string ApiBaseUrl { get; init; } = Environment.GetEnvironmentVariable("MINOVO_API_URL")
        is { Length: > 0 } env
        ? env
        : "https://api.exampractice.example";

    /// <summary>
    /// Null until GenerateAppSetting is first called. After that it holds the built record, and
    /// every caller gets this same mutable instance.
    /// </summary>
    private ClientAppsAppsetting? _cached;

    public AppSettingsProvider(IPlatformInfo platform)
    {
        _platform = platform;
        // Set in the constructor rather than in Build, so the identity is available even if
        // settings are never requested. For example, the Windows platform at version 2.1 gives
        // "windows/2.1".
        ApiClientIdentity.Value = ClientIdentity(platform);
    }

    /// <summary>
    /// The client name the API client identifies itself by: the platform and the app version.
    /// </summary>
    public static string ClientIdentity(IPlatformInfo platform)
        => platform.Platform.ToString().ToLowerInvariant() + "/" + platform.AppVersion;

    /// <summary>
    /// Build runs only while _cached is null, so the record is built once and reused.
    /// </summary>
    public ClientAppsAppsetting GenerateAppSetting()
        => _cached ??= Build();

    private ClientAppsAppsetting Build()
    {
        // Every platform starts from these defaults. The yearly starter and standard ids are empty
        // here, so outside Windows those tiers carry no product id.
        var settings = new ClientAppsAppsetting
        {
            ApiBaseUrl = ApiBaseUrl,
            PrivacyLink = "https://exampractice.example/Home/Privacy",
            TermsLink = "https://exampractice.example/Home/Terms",
            ADB2CClientId = "<b2c-client-id>",
            ADB2CTentantName = "cyverix",
            ADB2CTentantId = "cyverix.onmicrosoft.com",
            ADB2CPolicy = "B2C_1_B2c_Cyverix",
            ADB2CAuthority = "https://cyverix.b2clogin.com/tfp/cyverix.onmicrosoft.com/B2C_1_B2c_Cyverix",
            ADB2CResetPasswordPolicy = "B2C_1_Reset",
            ADB2CResetPasswordAuthority = "https://cyverix.b2clogin.com/tfp/cyverix.onmicrosoft.com/B2C_1_Reset",
            ADB2CEditProfilePolicy = "B2C_1_cyverix_profile_edit",
            ADB2CEditProfileAuthority = "https://cyverix.b2clogin.com/tfp/cyverix.onmicrosoft.com/B2C_1_cyverix_profile_edit",
            ADB2CRedirectUri = "msal<b2c-client-id>://auth",
            ADB2CIOSKeyChainGroup = "com.cyverix.keychain",
            ADB2CApiScopes = "openid,offline_access,https://cyverix.onmicrosoft.com/welmerenapi/access_as_user,https://cyverix.onmicrosoft.com/welmerenapi/read,openid,profile",
            SymetricEncryptKey = "<symmetric-encrypt-key>",
            SymetricEncryptIV = "<symmetric-encrypt-iv>",
            MonthyStarterSubscriptionProductId = "aestartersub",
            MonthlyStandardSubscriptionProductId = "aestandardsub",
            MontlyProSubscriptionProductId = "aepromonthsub",
            YearlyStarterSubscriptionProductId = "",
            YearlyStandardSubscriptionProductId = "",
            YearlyProSubscriptionProductId = "aeprosub",
        };
        // On Windows all six product ids are assigned over the defaults: both empty yearly ids get
        // values, and monthly pro gets the Windows-specific id.
        if (_platform.Platform == AppPlatform.Windows)
        {
            settings.MonthyStarterSubscriptionProductId = "aestartersub";
            settings.MonthlyStandardSubscriptionProductId = "aestandardsub";
            settings.MontlyProSubscriptionProductId = "aeprosub";
            settings.YearlyStarterSubscriptionProductId = "aestandardyearsub";
            settings.YearlyStandardSubscriptionProductId = "aerealstandardyearsub";
            settings.YearlyProSubscriptionProductId = "aeproyearsub";
        }
        return settings;
    }
}
