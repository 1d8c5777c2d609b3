/*
 * Request to edit a user's basic details: the payload names the user by id and carries first,
 * middle and last name and phone number, each nullable.
 */
using GalneZo.Domain.Models.BaseModels;

namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class EditUserBaseInfomationRequestDto : BaseRequestDto<BaseUserInfoRequestViewModel>
    {
    }
    public class BaseUserInfoRequestViewModel
    {
        public long UserId { get; set; }
        public string? FirstName { get; set; }
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? PhoneNumber { get; set; }
    }
}
