/*
 * Credential login request: the payload holds a username-or-email identity and a password, both
 * required, and the envelope adds the last login location.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class LoginRequestDto : BaseRequestDto<LoginViewModel>
    {
        public string LastLoginLocation { get; set; }
    }

    public class LoginViewModel
    {
        /// <summary>
        /// The identity must also pass the script-pattern check below.
        /// </summary>
        [Required]
        [Display(Name = "Username or Email Address")]
        [Helper.JavaScriptInjectionCheck(ErrorMessage = "The username contains potentially dangerous JavaScript.")]
        public string UserIdentity { get; set; }
        [Required]
        [Display(Name = "Password")]
        public string Password { get; set; }
    }
}
