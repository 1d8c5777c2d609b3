/*
 * Forgotten-password response with a string payload.
 */
namespace GalneZo.Domain.Dtos.ServiceDtos.UserManaagementService
{
    public class ForgotPasswordResponseDto : BaseResponseDto<string>
    {
    }
}
