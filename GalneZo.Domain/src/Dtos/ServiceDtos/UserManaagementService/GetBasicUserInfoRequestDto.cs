/*
 * Request for a user's basic details, identified by the shared user-id payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class GetBasicUserInfoRequestDto : BaseRequestDto<UserByIdViewModel>
    {
    }
}
