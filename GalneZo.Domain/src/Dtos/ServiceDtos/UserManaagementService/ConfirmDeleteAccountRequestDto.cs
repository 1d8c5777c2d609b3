/*
 * Request to confirm an account deletion, whose payload pairs a required confirmation code with
 * the user's id.
 */
using System.ComponentModel.DataAnnotations;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ConfirmDeleteAccountRequestDto : BaseRequestDto<ConfirmDeleteAccountViewModel>
    {
    }
    public class ConfirmDeleteAccountViewModel
    {
        [Required]
        public string Code { get; set; }
        [Required]
        [Display(Name = "User UserId")]
        public int UserId { get; set; }
    }
}
