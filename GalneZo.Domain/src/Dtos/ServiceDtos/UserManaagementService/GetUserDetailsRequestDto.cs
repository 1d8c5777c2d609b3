/*
 * Request for a user's full details, identified by the shared user-id payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class GetUserDetailsRequestDto : BaseRequestDto<UserByIdViewModel>
    {
    }
}
