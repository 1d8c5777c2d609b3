/*
 * Configuration settings: two symmetric key/IV pairs, SendGrid and SMTP mail credentials,
 * newsletter SMTP credentials, an account-record API URL and token, Flutterwave keys, Grok model
 * and endpoint settings, Google credentials, an Android package name and webhook settings.
 */
namespace GalneZo.Domain.Models.BaseModels
{
    public class AppSetting
    {
        /// <summary>
        /// The Inner key/IV pair is kept separate from the SymetricEncrypt pair below.
        /// </summary>
        public string InnerSymetricEncryptKey { get; set; }
        public string InnerSymetricEncryptIV { get; set; }
        public string SymetricEncryptKey { get; set; }
        public string SymetricEncryptIV { get; set; }
        public string SendGridEmailApiKey { get; set; }
        public string SendGridSourceName { get; set; }
        public string SmtpEmailAddress { get; set; }
        public string SmtpPassword { get; set; }
        public string NewsletterSmtpEmailAddress { get; set; }
        public string NewsletterSmtpPassword { get; set; }
        public string ForAccountRecordApiBaseUrl { get; set; }
        public string APiJwtToken { get; set; }
        public string FlutterwaveSecretKey { get; set; }
        public string FlutterwaveBaseUrl { get; set; }
        public string GrokAPiKey { get; set; }
        public string GrokModel { get; set; }
        public string GrokTaggingModel { get; set; }
        public string GrokApiBaseURl { get; set; }
        public string GrokApiPathUrl { get; set; }
        public string GoogleToken { get; set; }
        public string GoogleCloudApiKeyPath { get; set; }
        /// <summary>
        /// This is the only property with a default value; all the others start as null.
        /// </summary>
        public string AndroidPackageName { get; set; } = "com.companyname.ae";
        public string VelbeliaWebhookSharedSecret { get; set; }
        public string VelbeliaWebhookBaseUrl { get; set; }
    }
}
