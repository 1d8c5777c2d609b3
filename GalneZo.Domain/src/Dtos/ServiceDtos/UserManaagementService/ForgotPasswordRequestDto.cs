/*
 * Forgotten-password request whose payload is one required field that takes either a username or
 * an email address.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ForgotPasswordRequestDto : BaseRequestDto<ForgotPasswordViewModel>
    {
    }
    public class ForgotPasswordViewModel
    {
        [Required]
        [Display(Name = "UserName or Email Address")]
        public string UserInput { get; set; }
    }
}
