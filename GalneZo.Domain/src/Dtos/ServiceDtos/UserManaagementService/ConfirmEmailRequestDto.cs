/*
 * Request to confirm an email address: the payload holds the address, which must be in email
 * format, and the confirmation code, and both are required.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ConfirmEmailRequestDto : BaseRequestDto<ConfirmEmailViewModel>
    {

    }
    public class ConfirmEmailViewModel
    {
        [EmailAddress]
        [Required]
        [Display(Name = "Email Address")]
        public string EmailAddress { get; set; }
        [Required]
        [Display(Name = "Confirmation Code")]
        public string Code { get; set; }
    }
}
