/*
 * Client-app configuration: API base URL, a symmetric key/IV pair, monthly and yearly Starter,
 * Standard and Pro subscription product ids, Flutterwave keys, ADB2C sign-in, reset-password and
 * edit-profile settings, a currency converter URL, and privacy and terms links.
 */
namespace GalneZo.Domain.Models.BaseModels
{
    public class ClientAppsAppsetting
    {
        public string ApiBaseUrl { get; set; }
        public string SymetricEncryptKey { get; set; }
        public string SymetricEncryptIV { get; set; }
        public string MonthyStarterSubscriptionProductId { get; set; }
        public string MonthlyStandardSubscriptionProductId { get; set; }
        public string MontlyProSubscriptionProductId { get; set; }
        public string YearlyStarterSubscriptionProductId { get; set; }
        public string YearlyStandardSubscriptionProductId { get; set; }
        public string YearlyProSubscriptionProductId { get; set; }
        public string FlutterwavePublicKey { get; set; }
        public string FlutterwaveSecretKey { get; set; }
        public string FlutterwaveEncKey { get; set; }
        public string FlutterwaveBaseUrl { get; set; }
        public string ADB2CClientId { get; set; }
        public string ADB2CTentantId { get; set; }
        public string ADB2CTentantName { get; set; }
        public string ADB2CPolicy { get; set; }
        public string ADB2CAuthority { get; set; }
        public string ADB2CRedirectUri { get; set; }
        public string ADB2CApiScopes { get; set; }
        public string ADB2CIOSKeyChainGroup { get; set; }
        /// <summary>
        /// Computed on each read by splitting ADB2CApiScopes on commas, with no trimming, so "a, b"
        /// gives "a" and " b". ADB2CApiScopes must be set before this property is read.
        /// </summary>
        public string[] ADB2CApiScopesArray => ADB2CApiScopes.Split(",");
        public string ADB2CResetPasswordPolicy { get; set; }
        public string ADB2CResetPasswordAuthority { get; set; }
        public string ADB2CEditProfilePolicy { get; set; }
        public string ADB2CEditProfileAuthority { get; set; }
        public string CurrencyConverterUrl { get; set; }
        public string PrivacyLink { get; set; }
        public string TermsLink { get; set; }
    }

}
