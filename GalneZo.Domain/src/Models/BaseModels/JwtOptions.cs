/*
 * JWT settings: issuer, audience, secret key, and token lifetime in whole hours.
 */
namespace GalneZo.Domain.Models.BaseModels
{
    public class JwtOptions
    {
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public string SecretKey { get; set; }
        public int TokenExpiryIntervalInHours { get; set; }
    }
}
