/*
 * Password-reset request. ResetPasswordViewModel carries the reset code, a username or email
 * identity, and the new password twice, and all four fields are required when data-annotation
 * validation runs.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ResetPasswordRequestDto : BaseRequestDto<ResetPasswordViewModel>
    {
    }

    public class ResetPasswordViewModel
    {

        [Required]
        [Display(Name = "Reset Code")]
        public string Code { get; set; }
        [Required]
        [Display(Name = "UserName or Email Address")]
        public string UserIdentity { get; set; }
        [Required]
        [Display(Name = "New Password")]
        public string Password { get; set; }
        [Required]
        [Display(Name = "Confirm New Password")]
        public string RePassword { get; set; }
    }
}
