/*
 * Response carrying a user's basic details: id, username and email are all required, and the email
 * is format-checked. UserId is a string here, while the requests carry it as a number.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class GetBasicUserInfoResponseDto : BaseResponseDto<BasicUserDetailsViewModel>
    {
    }
    public class BasicUserDetailsViewModel
    {
        [Display(Name = "User UserId")]
        [Required]
        public string UserId { get; set; }

        [Display(Name = "Username")]
        [Required]
        public string UserName { get; set; }

        [Display(Name = "User Email Address")]
        [Required]
        [EmailAddress]
        public string UserEmail { get; set; }
    }
}
