/*
 * Response carrying a user's full details: UserDetailsViewModel extends the basic details with a
 * phone number, joined and last-online times held as strings, and first and last names.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class GetUserDetailsResponseDto : BaseResponseDto<UserDetailsViewModel>
    {
    }
    public class UserDetailsViewModel : BasicUserDetailsViewModel
    {
        /// <summary>
        /// Only the phone number is required among the added fields.
        /// </summary>
        [Display(Name = "User Phone Number")]
        [Required]
        public string PhoneNumber { get; set; }

        [Display(Name = "Joined On")]
        public string JoinedOn { get; set; }

        [Display(Name = "Last Login")]
        public string LastOnlineOn { get; set; }
        [Display(Name = "Last Login")]
        public string FirstName { get; set; }
        [Display(Name = "Last Login")]
        public string LastName { get; set; }
    }
}
