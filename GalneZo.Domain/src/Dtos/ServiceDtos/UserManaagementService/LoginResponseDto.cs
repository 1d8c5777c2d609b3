/*
 * Login response with a single string payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class LoginResponseDto : BaseResponseDto<string>
    {
    }
}
