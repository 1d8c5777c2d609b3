/*
 * Account-deletion request whose payload, UserByIdViewModel, holds only a required user id and is
 * also used by the user-lookup requests.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class DeleteAccountRequestDto : BaseRequestDto<UserByIdViewModel>
    {
    }
    public class UserByIdViewModel
    {
        [Required]
        [Display(Name = "User UserId")]
        public long UserId { get; set; }
    }
}
