/*
 * Login request whose payload, AdB2CLoginViewModel, holds plain strings for the client, platform,
 * app version, username, email, provider, country, last call location and ADUserId, with no
 * validation attributes.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class AdB2CLoginRequestDto : BaseRequestDto<AdB2CLoginViewModel>
    {
    }
    public class AdB2CLoginViewModel
    {
        public string Client { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
        public string Username { get; set; }
        public string EmailAddress { get; set; }
        public string Provider { get; set; }
        public string Country { get; set; }
        public string LastCallLocation { get; set; }
        public string ADUserId { get; set; }
    }
}
